// Stand-in for the maker's library (Privobex.Web.Handlers): simple, static, redirect and embedded
// resource handlers.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;

namespace Privobex.Web.Handlers
{
    public sealed class GetHandlerParams
    {
        public GetHandlerParams(HttpContext context)
        {
            this.Context = context;
            this.Url = context.Request.Path;
            this.PathTranslated = context.Request.PhysicalPath;
        }

        public HttpContext Context { get; }
        public string Url { get; }
        public string PathTranslated { get; }
    }

    public abstract class SimpleHandler : IHttpHandler
    {
        public bool IsReusable => true;

        protected virtual string ResponseContentType => null;

        void IHttpHandler.ProcessRequest(HttpContext context)
        {
            if (this.ResponseContentType != null)
                context.Response.ContentType = this.ResponseContentType;

            this.ProcessRequest(context);
        }

        protected abstract void ProcessRequest(HttpContext context);
    }

    /// <summary>
    /// Makes a handler for one request; used as a handler itself, it makes one from the request.
    /// </summary>
    public abstract class HandlerFactoryBase : IHttpHandler
    {
        public bool IsReusable => true;

        public IHttpHandler GetHttpHandler(GetHandlerParams args) => new DelegateHandler(context => this.ProcessRequest(context, args));

        void IHttpHandler.ProcessRequest(HttpContext context) => this.ProcessRequest(context, new GetHandlerParams(context));

        private protected abstract void ProcessRequest(HttpContext context, GetHandlerParams args);

        private sealed class DelegateHandler : IHttpHandler
        {
            private readonly Action<HttpContext> process;

            public DelegateHandler(Action<HttpContext> process) => this.process = process;

            public bool IsReusable => false;
            public void ProcessRequest(HttpContext context) => this.process(context);
        }
    }

    /// <summary>
    /// Serves a file with its content type, or 404 when it is missing.
    /// </summary>
    public sealed class StaticHandler : HandlerFactoryBase
    {
        private readonly Func<GetHandlerParams, string> getFilePath;

        public StaticHandler(Func<GetHandlerParams, string> getFilePath)
        {
            this.getFilePath = getFilePath;
        }

        private protected override void ProcessRequest(HttpContext context, GetHandlerParams args)
        {
            var path = this.getFilePath(args);
            if (!File.Exists(path))
            {
                context.Response.StatusCode = 404;
                return;
            }

            context.Response.ContentType = MimeMapping.GetMimeMapping(path);
            context.Response.WriteFile(path);
        }
    }

    public sealed class RedirectHandler : HandlerFactoryBase
    {
        private readonly string url;
        private readonly bool permanent;

        public RedirectHandler(string url, bool permanent = true)
        {
            this.url = url;
            this.permanent = permanent;
        }

        private protected override void ProcessRequest(HttpContext context, GetHandlerParams args)
        {
            context.Response.StatusCode = this.permanent ? 301 : 302;
            context.Response.RedirectLocation = this.url;
        }
    }

    /// <summary>
    /// Serves the assembly's embedded file named by the part of the URL after the base URL.
    /// </summary>
    public sealed class ClientResourceHandler : HandlerFactoryBase
    {
        private readonly Assembly assembly;
        private readonly string baseUrl;

        public ClientResourceHandler(Assembly assembly, string baseUrl)
        {
            this.assembly = assembly;
            this.baseUrl = baseUrl;
        }

        private protected override void ProcessRequest(HttpContext context, GetHandlerParams args)
        {
            var name = args.Url.Substring(this.baseUrl.Length).TrimStart('/');
            var resourceName = this.assembly.GetManifestResourceNames().FirstOrDefault(n => n.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (resourceName == null)
            {
                context.Response.StatusCode = 404;
                return;
            }

            context.Response.ContentType = MimeMapping.GetMimeMapping(resourceName);
            using (var stream = this.assembly.GetManifestResourceStream(resourceName))
                stream.CopyTo(context.Response.OutputStream);
        }
    }
}
