/*
 * Serves product documentation pages under "/docs/" by splitting the path after that root into a
 * product name and a documentation node, then filling one shared HTML template with that node's
 * content. ProcessRequestAsync sets the product fields and the node, and the title, replacement
 * and creation-rule members read them afterwards. A missing or placeholder node sends the browser
 * to the product home page with a "404" query value. The nested ProductDocumentationHomePage turns
 * that value into a 404 status code on the product's own template. A node with a Redirect value
 * sends the browser to that address instead of rendering.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.UI;
using ObteLio.Web;
using ObteLio.Web.Controls;
using Privobex.Web;
using Privobex.Web.ClientResources;
using Privobex.Web.Controls.SimpleHtml;
using Privobex.Web.PageFree;
using System.IO;
using ObteLio.Web.Resources;

namespace ObteLio.Web.Pages.Support.Documentation
{
    /// <summary>
    /// The pattern asks for a letters-only product segment followed by a slash and a path
    /// containing no underscore.
    /// </summary>
    [RegexUrl("/docs/", "[a-zA-Z]+/[^_]+")]
    internal sealed class DocumentationPage : ContentPage
    {
        private const string RootPath = "/docs/";
        private DocumentationNode documentationNode;
        private DocumentationNode productDocumentationNode;
        private string productName;
        private string productUrlName;
        /// <summary>
        /// Every node uses this single template; the node's own content arrives through the literal
        /// replacements and the documentation-body creation rule.
        /// </summary>
        protected override string HtmlContentPath => Path.Combine(ObteLioConfig.HtmlContentPath, @"WebContent\support\documentation\#template.htm");

        /// <summary>
        /// Builds the source link from the repository base, the node's original URL title, "/%23"
        /// (an encoded '#') for directory documents, and then the file extension when a file
        /// exists. Example: a directory document titled "x/y" backed by a ".md" file gives the base
        /// followed by "x/y/%23.md".
        /// </summary>
        private string GitHubUrl
        {
            get
            {
                var url = "https://github.com/Privobex/privobex-docs/blob/master/";
                url += this.documentationNode.OriginalUrlTitle;
                if (this.documentationNode.IsDirectoryDocument)
                {
                    url += "/%23";
                }
                if (this.documentationNode.File != null)
                {
                    url += this.documentationNode.File.Extension;
                }

                return url;
            }
        }

        public DocumentationPage()
            : base(null)
        {
        }

        public override Task ProcessRequestAsync(HttpContext context)
        {
            // In local development the manager is initialized again on every request.
            if (ObteLioConfig.LocalDevelopment)
            {
                DocumentationManager.Instance.Initialize(true);
            }

            // Removes "/docs/", so "/docs/Foo/bar" becomes "Foo/bar" and the product name becomes
            // "Foo".
            var url = context.Request.Url.AbsolutePath.Substring(RootPath.Length);
            this.productUrlName = url.Substring(0, url.IndexOf('/'));
            // The product is matched ignoring case. When nothing matches, the default pair leaves
            // both productName and productDocumentationNode null. When more than one key matches,
            // SingleOrDefault throws.
            var kvp = DocumentationManager.Instance.ProductRootNodes.SingleOrDefault(kvp2 => kvp2.Key.Equals(this.productUrlName, StringComparison.OrdinalIgnoreCase));
            this.productName = kvp.Key;
            this.productDocumentationNode = kvp.Value;
            // The node is looked up by the whole remaining path, with the product segment
            // included.
            this.documentationNode = ContentManagerBase<DocumentationManager, DocumentationNode>.Instance.GetItemByCanonicalUrlTitle(url);
            if (this.documentationNode == null || this.documentationNode.IsPlaceholder)
            {
                string homeUrl = RootPath + this.productUrlName;
                // The unmatched path goes URL-encoded into the "404" parameter, and the home page
                // answers it with a 404 status.
                context.Response.Redirect(homeUrl + "?404=" + HttpUtility.UrlEncode(url));
                return PrivobexLib.NullTask;
            }
            if (!string.IsNullOrEmpty(this.documentationNode.Redirect))
            {
                context.Response.Redirect(this.documentationNode.Redirect);
                return PrivobexLib.NullTask;
            }

            return base.ProcessRequestAsync(context);
        }

        /// <summary>
        /// Matches only the bare product segment, such as "/docs/Foo".
        /// </summary>
        [RegexUrl("/docs/", "[a-zA-Z]+")]
        internal sealed class ProductDocumentationHomePage : ContentPage
        {
            private string htmlContentPath;
            private string productName;

            protected override string HtmlContentPath => this.htmlContentPath;

            public override Task ProcessRequestAsync(HttpContext context)
            {
                if (ObteLioConfig.LocalDevelopment)
                {
                    DocumentationManager.Instance.Initialize(true);
                }

                // Everything after "/docs/" is taken as the product name, so "/docs/Foo" selects
                // the template "#Foo-home.htm".
                this.productName = context.Request.Url.AbsolutePath.Substring(RootPath.Length);
                this.htmlContentPath = Path.Combine(ObteLioConfig.HtmlContentPath, $@"WebContent\support\documentation\#{this.productName}-home.htm");

                if (!string.IsNullOrEmpty(context.Request.QueryString["404"]))
                {
                    context.Response.StatusCode = 404;
                }

                return base.ProcessRequestAsync(context);
            }

            public ProductDocumentationHomePage()
                : base(null)
            {
            }
        }

        protected override Task InitializeAsync()
        {
            // productName holds the key as stored in the manager, so its casing comes from there
            // and not from the request URL.
            this.Title = this.documentationNode.Title + " - " + this.productName + " Documentation";

            return base.InitializeAsync();
        }

        /// <summary>
        /// Writes a "More on this topic" list that links to each child node, with titles
        /// HTML-encoded. Nothing is written when the node turns child topics off or has no
        /// children.
        /// </summary>
        private sealed class ChildTopics : Div
        {
            public DocumentationNode DocumentationNode { get; }

            public ChildTopics(DocumentationNode documentationNode)
            {
                this.DocumentationNode = documentationNode;
            }

            protected override void Render(HtmlTextWriter writer)
            {
                // WebForms rendering is passed to WriteHtml, so both render paths produce the same
                // markup.
                this.WriteHtml(new SlimHtmlTextWriter(writer.InnerWriter, writer.Indent));
            }

            public override void WriteHtml(SlimHtmlTextWriter writer)
            {
                if (!this.DocumentationNode.DisplayChildTopics)
                    return;

                if (this.DocumentationNode?.ChildNodes.Count > 0)
                {
                    writer.WriteLine("<h3>More on this topic:</h3>");
                    writer.WriteLine("<ul>");
                    foreach (var node in this.DocumentationNode.ChildNodes)
                    {
                        writer.WriteLine("<li><a href=\"" + node.AbsoluteUrlPath + "\">" + HttpUtility.HtmlEncode(node.Title) + "</a></li>");
                    }

                    writer.WriteLine("</ul>");
                }
            }
        }

        protected override void IncludePageClientResources()
        {
            base.IncludePageClientResources();
            // The site version number is added as a query string, so the script and stylesheet
            // URLs change whenever that number changes.
            this.IncludeClientResource(new JavascriptResource("/resources/scripts/knockout-3.5.0.js?" + IUtil.GetSiteVersionNumber()));
            this.IncludeClientResource(new JavascriptResource("/resources/scripts/privobex_documentationmenu2.js?" + IUtil.GetSiteVersionNumber(), PrivobexLibCR.jquery));
            this.IncludeClientResource(new StylesheetResource("/support/documentation/_resources/navigationtree.css?" + IUtil.GetSiteVersionNumber()));
        }

        protected override void AddMainContentCreatorRules(XControlCreator xmlBodyCreator)
        {
            xmlBodyCreator.AddCreationRule("//child-topics", el => new ChildTopics(this.documentationNode));
            // The body is built from the node's own XML by a fresh creator that receives these
            // same rules, so a child-topics element inside the body is also replaced.
            xmlBodyCreator.AddCreationRule("//documentation-body", el =>
            {
                var subCreator = new XControlCreator(this.documentationNode.BodyXElement);
                this.AddMainContentCreatorRules(subCreator);

                return subCreator.CreateSimpleControl();
            });

            base.AddMainContentCreatorRules(xmlBodyCreator);
        }

        protected override void AddLiteralReplacements(XControlCreator xmlBodyCreator)
        {
            base.AddLiteralReplacements(xmlBodyCreator);
            xmlBodyCreator.AddLiteralReplacementRule("${Documentation.Title}", this.documentationNode.Title);
            // SubTitle falls back to Title when it is null.
            xmlBodyCreator.AddLiteralReplacementRule("${Documentation.SubTitle}", this.documentationNode.SubTitle ?? this.documentationNode.Title);
            xmlBodyCreator.AddLiteralReplacementRule("${Documentation.ProductName}", this.productName);
            xmlBodyCreator.AddLiteralReplacementRule("${Documentation.BodyXHtml}", this.documentationNode.BodyXHtml);
            xmlBodyCreator.AddLiteralReplacementRule("${LastEditDate}", this.documentationNode.PublishedDate.ToString("yyyy-MM-dd"));
            xmlBodyCreator.AddLiteralReplacementRule("${GitHubUrl}", this.GitHubUrl);
            // Generated nodes receive the "github-generated" class; all other nodes receive an
            // empty string.
            xmlBodyCreator.AddLiteralReplacementRule("${GitHubGeneratedClass}", this.documentationNode.IsGenerated ? "github-generated" : "");
        }
    }
}
