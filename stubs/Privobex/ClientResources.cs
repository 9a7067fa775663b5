// Stand-in for the maker's library (Privobex.Web.ClientResources): scripts and stylesheets a page
// includes, written into its head with their dependencies first, each once.
using System;
using System.Collections.Generic;
using Privobex.Web.Controls;

namespace Privobex.Web.ClientResources
{
    public abstract class ClientResource
    {
        protected ClientResource(string url, ClientResource[] dependencies)
        {
            this.Url = url;
            this.Dependencies = dependencies ?? new ClientResource[0];
        }

        internal string Url { get; }
        internal ClientResource[] Dependencies { get; }

        protected internal abstract void WriteHtml(SlimHtmlTextWriter writer, ClientResourceManager resourceManager);
    }

    public class JavascriptResource : ClientResource
    {
        public JavascriptResource(string url, params ClientResource[] dependencies)
            : base(url, dependencies)
        {
        }

        protected internal override void WriteHtml(SlimHtmlTextWriter writer, ClientResourceManager resourceManager)
        {
            writer.WriteStartTag("script");
            writer.WriteAttribute("type", "text/javascript");
            writer.WriteAttribute("src", this.Url);
            writer.WriteEndTag();
            writer.WriteLine(string.Empty);
        }
    }

    public class StylesheetResource : ClientResource
    {
        public StylesheetResource(string url)
            : base(url, null)
        {
        }

        protected internal override void WriteHtml(SlimHtmlTextWriter writer, ClientResourceManager resourceManager)
        {
            writer.WriteStartTag("link");
            writer.WriteAttribute("rel", "stylesheet");
            writer.WriteAttribute("type", "text/css");
            writer.WriteAttribute("href", this.Url);
            writer.WriteEndTag();
            writer.WriteLine(string.Empty);
        }
    }

    public interface IClientResourceHost
    {
        void IncludeClientResource(ClientResource resource);
    }

    /// <summary>
    /// The resources a page includes, in the order they are written; resources are the same when
    /// their URLs are.
    /// </summary>
    public sealed class ClientResourceManager : ISimpleControl
    {
        private readonly List<ClientResource> resources = new List<ClientResource>();
        private readonly HashSet<string> urls = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        internal void Include(ClientResource resource)
        {
            if (this.urls.Contains(resource.Url))
                return;

            foreach (var dependency in resource.Dependencies)
                this.Include(dependency);

            if (this.urls.Add(resource.Url))
                this.resources.Add(resource);
        }

        void ISimpleControl.WriteHtml(SlimHtmlTextWriter writer)
        {
            foreach (var resource in this.resources)
                resource.WriteHtml(writer, this);
        }
    }

    public static class PrivobexLibCR
    {
        public static ClientResource jquery { get; } = new JavascriptResource("/resources/PrivobexLib/jquery.min.js");
        public static ClientResource select2 { get; } = new JavascriptResource("/resources/PrivobexLib/select2.min.js", jquery, new StylesheetResource("/resources/PrivobexLib/select2.min.css"));
    }

    public static class PrivobexLibWebCR
    {
        public static ClientResource AH { get; } = new JavascriptResource("/resources/PrivobexLibWeb/ah.js", PrivobexLibCR.jquery);
        public static ClientResource knockout { get; } = new JavascriptResource("/resources/PrivobexLibWeb/knockout.js");
    }
}
