// Stand-in for the maker's library (Privobex.Web.PageFree): URL attributes, the handler that creates
// the attributed class for a path, async pages and their text templates.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using Privobex.Web.ClientResources;
using Privobex.Web.Controls;
using Privobex.Web.Handlers;

namespace Privobex.Web.PageFree
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public abstract class PageFreeUrlAttribute : Attribute
    {
        internal abstract bool IsMatch(string url);
    }

    public sealed class CanonicalUrlAttribute : PageFreeUrlAttribute
    {
        private readonly string url;

        public CanonicalUrlAttribute(string url) => this.url = url;

        internal override bool IsMatch(string url) => string.Equals(this.url, url, StringComparison.Ordinal);
    }

    /// <summary>
    /// The prefix and the pattern must match the whole path.
    /// </summary>
    public sealed class RegexUrlAttribute : PageFreeUrlAttribute
    {
        private readonly Regex regex;

        public RegexUrlAttribute(string pattern)
            : this(string.Empty, pattern)
        {
        }
        public RegexUrlAttribute(string prefix, string pattern)
        {
            this.regex = new Regex("^" + Regex.Escape(prefix) + "(?:" + pattern + ")$", RegexOptions.CultureInvariant);
        }

        internal override bool IsMatch(string url) => this.regex.IsMatch(url);
    }

    /// <summary>
    /// Creates, for each request, the assembly's handler class whose URL attribute matches the path.
    /// </summary>
    public sealed class PageFreeHandler
    {
        private readonly List<(Type type, PageFreeUrlAttribute[] urls)> handlerTypes;

        public PageFreeHandler(Assembly assembly)
        {
            this.handlerTypes = assembly.GetTypes()
                .Where(t => !t.IsAbstract && typeof(IHttpHandler).IsAssignableFrom(t))
                .Select(t => (t, t.GetCustomAttributes<PageFreeUrlAttribute>(false).ToArray()))
                .Where(t => t.Item2.Length > 0)
                .ToList();
        }

        internal IHttpHandler GetHttpHandler(GetHandlerParams args)
        {
            foreach (var (type, urls) in this.handlerTypes)
            {
                if (urls.Any(u => u.IsMatch(args.Url)))
                    return (IHttpHandler)Activator.CreateInstance(type, nonPublic: true);
            }

            return null;
        }
    }

    /// <summary>
    /// An async page: initializes, then renders its template with the title, head (client
    /// resources first) and main content.
    /// </summary>
    public abstract class SimplePageBase : IHttpAsyncHandler, IClientResourceHost
    {
        private readonly ClientResourceManager clientResources = new ClientResourceManager();
        private readonly SimpleVirtualCompositeControl headContent = new SimpleVirtualCompositeControl();
        private readonly SimpleVirtualCompositeControl mainContent = new SimpleVirtualCompositeControl();

        protected HttpContext Context { get; private set; }
        protected string Title { get; set; }
        protected SimpleControlCollection HeadContent => this.headContent.Controls;
        protected SimpleControlCollection MainContent => this.mainContent.Controls;
        protected abstract FauxMasterPage FauxMasterPage { get; }

        public bool IsReusable => false;

        public void IncludeClientResource(ClientResource resource) => this.clientResources.Include(resource);

        protected virtual void IncludePageClientResources()
        {
        }
        protected virtual Task InitializeAsync() => PrivobexLib.NullTask;
        protected virtual object GetAdditionalFauxMasterPageReplacements() => null;

        public virtual async Task ProcessRequestAsync(HttpContext context)
        {
            this.Context = context;
            context.Response.ContentType = "text/html";

            this.IncludePageClientResources();
            await this.InitializeAsync();
            if (context.Response.IsRequestBeingRedirected)
                return;

            using (var writer = new SlimHtmlTextWriter(context.Response.Output))
                this.Render(writer);
        }

        protected virtual void Render(SlimHtmlTextWriter writer)
        {
            this.FauxMasterPage.Render(
                writer,
                new
                {
                    this.Title,
                    HeadContent = new SimpleVirtualCompositeControl(new ISimpleControl[] { this.clientResources, this.headContent }),
                    MainContent = this.mainContent
                },
                this.GetAdditionalFauxMasterPageReplacements()
            );
        }

        public IAsyncResult BeginProcessRequest(HttpContext context, AsyncCallback cb, object extraData)
        {
            var task = this.ProcessRequestAsync(context);
            if (cb != null)
                task.ContinueWith(t => cb(t));
            return task;
        }
        public void EndProcessRequest(IAsyncResult result) => ((Task)result).GetAwaiter().GetResult();
        public void ProcessRequest(HttpContext context) => this.ProcessRequestAsync(context).GetAwaiter().GetResult();
    }

    /// <summary>
    /// A text template whose $[Name] placeholders are filled from the properties of objects.
    /// </summary>
    public sealed class FauxMasterPage
    {
        private static readonly Regex PlaceholderRegex = new Regex(@"\$\[(\w+)\]", RegexOptions.Compiled);
        private readonly string[] parts;

        private FauxMasterPage(string[] parts) => this.parts = parts;

        public static FauxMasterPage Load(string path)
        {
            using (var reader = File.OpenText(path))
                return Load(reader);
        }
        /// <summary>
        /// Even parts are text, odd parts placeholder names.
        /// </summary>
        public static FauxMasterPage Load(TextReader reader) => new FauxMasterPage(PlaceholderRegex.Split(reader.ReadToEnd()));

        public void Render(SlimHtmlTextWriter writer, object replacements, object moreReplacements)
        {
            for (int i = 0; i < this.parts.Length; i++)
            {
                if (i % 2 == 0)
                {
                    writer.Write(this.parts[i]);
                    continue;
                }

                var value = GetValue(replacements, this.parts[i]) ?? GetValue(moreReplacements, this.parts[i]);
                if (value is ISimpleControl control)
                    control.WriteHtml(writer);
                else if (value != null)
                    writer.WriteEncodedText(value.ToString());
            }
        }

        private static object GetValue(object replacements, string name) => replacements?.GetType().GetProperty(name)?.GetValue(replacements);
    }
}
