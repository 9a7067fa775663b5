using System;
using System.Collections;
using System.Collections.Generic;
using Privobex.Diagnostics;

namespace ObteLio.Web
{
    /// <summary>
    /// Base class for content managers
    /// </summary>
    internal abstract class ContentManagerBase : IEnumerable<ContentItemBase>
    {
        private static readonly object padlock = new object();
        /// <summary>
        /// Keyed by concrete type, so initializing a second instance of the same type replaces the
        /// first in AllInstances.
        /// </summary>
        private static readonly Dictionary<Type, ContentManagerBase> contentManagers = new Dictionary<Type, ContentManagerBase>();

        /// <summary>
        /// Gets the root path containing this content.
        /// </summary>
        public abstract string ContentRootPath { get; }

        /// <summary>
        /// Gets the content managers.
        /// </summary>
        public static IEnumerable<ContentManagerBase> AllInstances => contentManagers.Values;

        /// <summary>
        /// Returns the enumerator.
        /// </summary>
        protected abstract IEnumerator<ContentItemBase> GetEnumerator();

        /// <summary>
        /// Performs the actual logic to initialize the content manager.
        /// </summary>
        protected abstract void InitializeInternal();

        /// <summary>
        /// Initializes the content manager
        /// </summary>
        public void Initialize(bool throwExceptionForLocal = true)
        {
            try
            {
                lock (padlock)
                {
                    // The instance is registered before InitializeInternal runs, so it stays
                    // registered even if initialization throws.
                    contentManagers[this.GetType()] = this;
                    this.InitializeInternal();
                }
            }
            catch (Exception ex) when (!ObteLioConfig.LocalDevelopment || !throwExceptionForLocal)
            {
                // Exceptions are logged and swallowed, except in local development with
                // throwExceptionForLocal set, where they propagate to the caller.
                Logger.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Both enumerator interfaces forward to the protected abstract GetEnumerator.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        IEnumerator<ContentItemBase> IEnumerable<ContentItemBase>.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
