/*
 * Base for site pages laid out by an HTML template from the templates folder. Parsed templates are
 * cached per name in a static dictionary shared by all requests, and a template is reloaded when
 * its file's write time changes. A template that names a parent is rendered into that parent and
 * reparsed, recursively. A request posting a search query is redirected before normal processing.
 * Initialization runs the base step and then CreateChildControls, and the template receives
 * analytics and sidebar controls as extra replacements.
 */
using System.IO;
using System.Web;
using System.Xml.XPath;
using ObteLio.Web.Controls;
using Privobex.Web;
using Privobex.Web.Controls;
using Privobex.Web.PageFree;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Privobex.Web.Controls.SimpleHtml;
using Privobex.Web.ClientResources;
using System;

namespace ObteLio.Web.Pages
{
    internal abstract class CanonicalPrivobexDotComPageBase : SimplePageBase, IClientResourceHost
    {
        /// <summary>
        /// Keys are compared ignoring case, so template names that differ only in case share one
        /// entry.
        /// </summary>
        private static readonly Dictionary<string, FauxMasterPageEntry> fauxMasterPages = new Dictionary<string, FauxMasterPageEntry>(StringComparer.OrdinalIgnoreCase);
        private struct FauxMasterPageEntry
        {
            public FauxMasterPage Entry;
            public DateTime LastWriteTime;
        }

        private SimpleVirtualCompositeControl ctlSideBarContent = new SimpleVirtualCompositeControl();

        protected CanonicalPrivobexDotComPageBase()
        {

        }

        protected virtual string FauxMasterPagePath => "content.htm";
        protected abstract IEnumerable<string> Tags { get; }

        protected override void IncludePageClientResources()
        {
            base.IncludePageClientResources();
            this.IncludeClientResource(PrivobexLibCR.jquery);
            this.IncludeClientResource(PrivobexLibWebCR.AH);
        }

        protected override FauxMasterPage FauxMasterPage
        {
            get
            {
                var masterPagePath = Path.Combine(ObteLioConfig.HtmlContentPath, "WebContent", "#templates", this.FauxMasterPagePath);

                // The check and the store run under a lock, as requests share the dictionary.
                lock (fauxMasterPages)
                {
                    // Reloads when the entry is absent or its stored write time differs from the
                    // file's, so an edited template takes effect on the next request.
                    if (!fauxMasterPages.ContainsKey(this.FauxMasterPagePath) || fauxMasterPages[this.FauxMasterPagePath].LastWriteTime != File.GetLastWriteTime(masterPagePath))
                        fauxMasterPages[this.FauxMasterPagePath] = new FauxMasterPageEntry { Entry = LoadFauxMasterPage(masterPagePath), LastWriteTime = File.GetLastWriteTime(masterPagePath) };

                    return fauxMasterPages[this.FauxMasterPagePath].Entry;
                }
            }
        }

        private FauxMasterPage LoadFauxMasterPage(string path)
        {
            var doc = IUtil.XDoc.LoadFromFileWithoutNamespaces(path);
            string parentMasterPage = doc.XPathSelectElement("//meta[@name='MasterPageFile']")?.Attribute("content")?.Value;
            // A template without a MasterPageFile meta is parsed directly. Otherwise the parent is
            // loaded first, by recursion, and this template is merged into it.
            if (string.IsNullOrWhiteSpace(parentMasterPage))
                return FauxMasterPage.Load(path);

            var parentMasterPagePath = Path.Combine(ObteLioConfig.HtmlContentPath, "WebContent", "#templates", parentMasterPage);
            var parent = LoadFauxMasterPage(parentMasterPagePath);

            // A template with a parent needs a head, a title and a body; each missing one throws
            // InvalidOperationException naming the file.
            var headElement = doc.Root.Element("head");
            if (headElement == null)
                throw new InvalidOperationException(path + " defines a parent master page and is missing a <head> element");

            string pageTitle = headElement.Element("title")?.Value;
            if (pageTitle == null)
                throw new InvalidOperationException(path + " defines a parent master page and is missing a <title> element");

            var htmlCreator = new XControlCreator(headElement);
            // The parent link and the title are removed from the head content because the title is
            // passed to the parent as its own value.
            htmlCreator.AddCreationRule("/html/head/meta[@name='MasterPageFile']", node => null);
            htmlCreator.AddCreationRule("/html/head//title", node => null);

            var bodyElement = doc.Root.Element("body");
            if (bodyElement == null)
                throw new InvalidOperationException(path + " defines a parent master page and is missing a <body> element");

            var bodyCreator = new XControlCreator(bodyElement);

            using (var sw = new StringWriter())
            using (var writer = new SlimHtmlTextWriter(sw))
            {
                // The third object renders these names as literal $[Name] text, so the merged
                // markup still carries those markers when it is reparsed below.
                parent.Render(writer,
                    new
                    {
                        Title = pageTitle,
                        HeadContent = htmlCreator.CreateSimpleControl(),
                        MainContent = bodyCreator.CreateSimpleControl()
                    },
                    new
                    {
                        LiveHelp = new LiteralHtml("$[LiveHelp]"),
                        WebAnalytics = new LiteralHtml("$[WebAnalytics]"),
                        CurrentUserProfile = new LiteralHtml("$[CurrentUserProfile]"),
                        SideBarContent = new LiteralHtml("$[SideBarContent]")
                    }
                );
                // Flushed before the StringWriter is read so that all written markup is in the
                // string.
                writer.Flush();

                return FauxMasterPage.Load(new StringReader(sw.ToString()));
            }
        }

        public override Task ProcessRequestAsync(HttpContext context)
        {
            // Intercept search requests to redirect them to the Google Custom SearchPage
            var searchQuery = context.Request.Form["q"];
            // A posted q field ends the request here: it redirects to the search page with q and
            // refinement URL-encoded and returns a completed task without calling the base.
            if (!string.IsNullOrEmpty(searchQuery))
            {
                var refinementContext = context.Request.Form["refinement"];
                context.Response.Redirect(
                    string.Format("/search?q={0}&refinement={1}",
                    HttpUtility.UrlEncode(searchQuery),
                    HttpUtility.UrlEncode(refinementContext ?? "")
                ));
                return Task.FromResult<object>(null);
            }

            return base.ProcessRequestAsync(context);
        }

        protected string SideBarName => null;
        protected SimpleControlCollection SideBarContent => this.ctlSideBarContent.Controls;

        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            // State a subclass sets up before awaiting this method, as the content page does with
            // its creators, is ready when CreateChildControls runs.
            this.CreateChildControls();
        }
        /// <summary>
        /// Sealed, so subclasses keep these slots. A new analytics control is created on each call,
        /// while the sidebar slot gets the page's own sidebar collection.
        /// </summary>
        protected override sealed object GetAdditionalFauxMasterPageReplacements()
        {
            return new
            {
                WebAnalytics = new WebAnalytics()
                {

                },
                SideBarContent = this.ctlSideBarContent
            };
        }
        protected override void Render(SlimHtmlTextWriter writer)
        {
            // Appends the site suffix once; a null title becomes " | Privobex".
            if (!(this.Title?.EndsWith(" | Privobex") ?? false))
                this.Title += " | Privobex";

            base.Render(writer);
        }

        protected abstract void CreateChildControls();
        protected virtual ISimpleControl CreateSideBarControl()
        {
            var sidebarName = this.SideBarName;
            // With no name, returns a style block that hides the sidebar column and centres the
            // content.
            if (string.IsNullOrEmpty(sidebarName))
                return new LiteralHtml("\r\n<style type=\"text/css\">\r\n.main-content.content-container > .inner-container > .sidebar { display: none; }\r\n.main-content.content-container > .inner-container > .content {	margin: 0 auto }\r\n</style>\r\n");

            var info = new HtmlContentUrlPathInfo("/#sidebars/" + sidebarName);
            // A missing sidebar file shows an error only in local development; otherwise it
            // renders as empty.
            if (!System.IO.File.Exists(info.ContentPagePath))
            {
                if (ObteLioConfig.LocalDevelopment)
                    return new LiteralHtml("ERROR: " + sidebarName + " SideBar does not exist.");
                else
                    return new LiteralHtml("");
            }

            var control = new SimpleVirtualCompositeControl();
            control.Controls.Add(new LiteralHtml(System.IO.File.ReadAllText(info.ContentPagePath)));

            // Drops three tag names, ignoring case. The tag list, each tag linking to #, is
            // appended under a rule and heading only when any tag remains.
            var filteredTags = this.Tags
                .Where(t => !t.Equals("buildmaster", StringComparison.OrdinalIgnoreCase))
                .Where(t => !t.Equals("proget", StringComparison.OrdinalIgnoreCase))
                .Where(t => !t.Equals("otter", StringComparison.OrdinalIgnoreCase));
            if (filteredTags.Any())
            {
                control.Controls.Add(
                    new Element("hr"),
                    new H3("Tags"),
                    new Ul(filteredTags.Select(tag => new Li(new A(tag) { Href = "#" }))) { Class = "tags" }
                );
            }

            return control;
        }

        protected internal virtual bool RequireSsl => false;
    }
}
