// Stand-in for the maker's library (Privobex.Web): the module base that maps each request to the
// first handler DynamicHttpHandling holds for it, and the HTML writer the controls use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Web;
using Privobex.Web.Handlers;
using Privobex.Web.PageFree;

namespace Privobex.Web
{
    public abstract class PrivobexHttpModule : IHttpModule
    {
        private static readonly object firstRequestLock = new object();
        private static Task firstRequest;

        public void Init(HttpApplication app)
        {
            app.PostResolveRequestCache += (s, e) => this.MapRequestHandler(app);
            app.PostMapRequestHandler += (s, e) => this.PostMapRequestHandlerAsync(app).GetAwaiter().GetResult();
        }

        public void Dispose()
        {
        }

        protected abstract bool IntegratedAuthenticationEnabled { get; }

        protected virtual Task BeginFirstRequestAsync(HttpApplication app) => PrivobexLib.NullTask;
        protected virtual Task PostMapRequestHandlerAsync(HttpApplication app) => PrivobexLib.NullTask;
        protected abstract string GetIntegratedAuthenticationUserName(HttpApplication app, string logonUser);
        protected abstract string ValidateUser(HttpApplication app, string userName, string password);

        private void MapRequestHandler(HttpApplication app)
        {
            lock (firstRequestLock)
                firstRequest ??= this.BeginFirstRequestAsync(app);

            firstRequest.GetAwaiter().GetResult();

            var handler = DynamicHttpHandling.GetHandler(new GetHandlerParams(app.Context));
            if (handler != null)
                app.Context.RemapHandler(handler);
        }
    }

    /// <summary>
    /// An ordered list of handler sources; the first one that gives a handler wins.
    /// </summary>
    public static class DynamicHttpHandling
    {
        private static readonly List<Func<GetHandlerParams, IHttpHandler>> handlers = new List<Func<GetHandlerParams, IHttpHandler>>();

        public static void AddHandler(Func<GetHandlerParams, IHttpHandler> getHandler)
        {
            lock (handlers)
                handlers.Add(getHandler);
        }
        public static void AddHandler(Func<GetHandlerParams, bool> canHandle, Func<GetHandlerParams, IHttpHandler> getHandler)
        {
            AddHandler(args => canHandle(args) ? getHandler(args) : null);
        }
        public static void AddHandler(Func<GetHandlerParams, bool> canHandle, IHttpHandler handler)
        {
            AddHandler(canHandle, args => handler);
        }
        public static void AddHandler(PageFreeHandler handler)
        {
            AddHandler(handler.GetHttpHandler);
        }

        /// <summary>
        /// True for a request another handler passed on (Server.Execute or Transfer).
        /// </summary>
        public static bool IsProcessRequestDelegatedRequest(HttpContext context) => context.PreviousHandler != null;

        internal static IHttpHandler GetHandler(GetHandlerParams args)
        {
            Func<GetHandlerParams, IHttpHandler>[] current;
            lock (handlers)
                current = handlers.ToArray();

            foreach (var getHandler in current)
            {
                var handler = getHandler(args);
                if (handler != null)
                    return handler;
            }

            return null;
        }
    }

    public static class PrivobexLib
    {
        public static string ApplicationName { get; set; }
        public static Version ApplicationVersion { get; set; }
        public static Task NullTask { get; } = Task.FromResult<object>(null);
    }

    /// <summary>
    /// Runs an async handler to its end as a synchronous one.
    /// </summary>
    public sealed class AsyncHandlerWrapper : IHttpHandler
    {
        private static readonly MethodInfo pushHandler = typeof(HttpContext).GetMethod("PushHandler", BindingFlags.Instance | BindingFlags.NonPublic);
        private static readonly MethodInfo popHandler = typeof(HttpContext).GetMethod("PopHandler", BindingFlags.Instance | BindingFlags.NonPublic);
        private readonly IHttpAsyncHandler handler;

        public AsyncHandlerWrapper(IHttpAsyncHandler handler)
        {
            this.handler = handler;
        }

        public bool IsReusable => this.handler.IsReusable;

        /// <summary>
        /// The wrapped handler is the context's CurrentHandler while it runs; Mono keeps the list
        /// of current handlers internal, so it is reached by reflection.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            pushHandler?.Invoke(context, new object[] { this.handler });
            try
            {
                this.handler.EndProcessRequest(this.handler.BeginProcessRequest(context, null, null));
            }
            finally
            {
                popHandler?.Invoke(context, null);
            }
        }
    }

    /// <summary>
    /// Writes HTML: a start tag stays open for attributes until content or its end tag follows.
    /// </summary>
    public sealed class SlimHtmlTextWriter : IDisposable
    {
        private static readonly HashSet<string> voidElements = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "br", "hr", "img", "input", "link", "meta" };
        private readonly TextWriter writer;
        private readonly string indent;
        private readonly Stack<string> openTags = new Stack<string>();
        private bool startTagOpen;

        public SlimHtmlTextWriter(TextWriter writer)
            : this(writer, 0)
        {
        }
        public SlimHtmlTextWriter(TextWriter writer, int indent)
        {
            this.writer = writer;
            this.indent = new string('\t', Math.Max(indent, 0));
        }

        public void WriteStartTag(string tagName)
        {
            this.CloseStartTag();
            this.writer.Write("<" + tagName);
            this.openTags.Push(tagName);
            this.startTagOpen = true;
        }
        public void WriteAttribute(string name, string value)
        {
            this.writer.Write(" " + name + "=\"" + HttpUtility.HtmlAttributeEncode(value) + "\"");
        }
        public void WriteEncodedText(string text)
        {
            this.Write(HttpUtility.HtmlEncode(text));
        }
        public void WriteEndTag()
        {
            var tagName = this.openTags.Pop();
            if (this.startTagOpen && voidElements.Contains(tagName))
            {
                this.writer.Write(" />");
                this.startTagOpen = false;
                return;
            }

            this.CloseStartTag();
            this.writer.Write("</" + tagName + ">");
        }
        public void Write(string text)
        {
            this.CloseStartTag();
            this.writer.Write(text);
        }
        public void Write(string format, params object[] args) => this.Write(string.Format(format, args));
        public void WriteLine(string text)
        {
            this.CloseStartTag();
            this.writer.WriteLine(this.indent + text);
        }
        public void Flush()
        {
            this.CloseStartTag();
            this.writer.Flush();
        }
        public void Dispose() => this.Flush();

        private void CloseStartTag()
        {
            if (this.startTagOpen)
            {
                this.writer.Write(">");
                this.startTagOpen = false;
            }
        }
    }
}
