/*
 * Turns an HTML file under the configured WebContent folder into a page. InitializeAsync loads the
 * file as XML and turns its head and body into controls through XControlCreator rules. Stylesheet
 * links get a site version query string. The body's custom elements are built by the same
 * overridable rules at every nesting level. The main.htm master template is read once per page
 * instance, or read again on every access when LocalDevelopment is on.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using ObteLio.Web.Controls;
using Privobex.Web.ClientResources;
using Privobex.Web.Controls;
using Privobex.Web.PageFree;

namespace ObteLio.Web.Pages
{
    internal class ContentPage : SimplePageBase, IClientResourceHost
    {
        /// <summary>
        /// Each ContentPage instance has its own Lazy, so the template is loaded at most once per
        /// page object, not once per process.
        /// </summary>
        private readonly Lazy<FauxMasterPage> fauxMasterPageLazy = new Lazy<FauxMasterPage>(loadFauxMasterPage);

        /// <summary>
        /// The path is relative to the WebContent folder; a null path ends in the "could not be
        /// loaded" message, because combining with "" names the folder itself and File.Exists is
        /// false for a directory.
        /// </summary>
        public ContentPage(string htmlContentPath = null)
        {
            this.HtmlContentPath = htmlContentPath;
        }

        protected override FauxMasterPage FauxMasterPage
        {
            get
            {
                // Checked on every access, so with LocalDevelopment on the template file is read
                // again each time and the Lazy is never touched.
                if (ObteLioConfig.LocalDevelopment)
                    return loadFauxMasterPage();
                else
                    return this.fauxMasterPageLazy.Value;
            }
        }

        protected virtual string HtmlContentPath { get; private set; }

        private static FauxMasterPage loadFauxMasterPage()
        {
            return FauxMasterPage.Load(Path.Combine(ObteLioConfig.HtmlContentPath, "WebContent", "#templates", "main.htm"));
        }

        protected override void IncludePageClientResources()
        {
            base.IncludePageClientResources();
            this.IncludeClientResource(PrivobexLibCR.jquery);
            this.IncludeClientResource(PrivobexLibWebCR.AH);
        }

        protected override object GetAdditionalFauxMasterPageReplacements()
        {
            // SiteTitle reads like "help.example @ abc1234 (main)" for short commit abc1234 on
            // branch main.
            return new
            {
                SiteTitle = "help.example @ " + IUtil.DocsGitHubCommit.ShortCommit + " (" + IUtil.DocsGitHubCommit.Branch + ")",
            };
        }
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            var filename = Path.Combine(ObteLioConfig.HtmlContentPath, "WebContent", this.HtmlContentPath ?? "");
            // A missing file does not throw: the page still renders, with a message instead of the
            // body content.
            if (!File.Exists(filename))
            {
                this.MainContent.Add("A content file at " + this.HtmlContentPath + " could not be loaded.");
                return;
            }

            // The rule paths below use unprefixed names such as /html/head, and XPath matches
            // those only on elements with no namespace.
            var xdoc = IUtil.XDoc.LoadFromFileWithoutNamespaces(filename);

            // A title set before this point wins; otherwise the head's title text is used, or null
            // if head or title is absent.
            this.Title = this.Title ?? xdoc.Root.Element("head")?.Element("title")?.Value;

            var headCreator = new XControlCreator(xdoc)
            {
                StartingPath = "/html/head"
            };

            // The title text was already copied into Title above, so this element gets no control
            // of its own.
            headCreator.AddCreationRule(
                "/html/head//title",
                _ => null
            );

            headCreator.AddCreationRule(
                "/html/head/meta[@name='show-headings-in-nav']",
                _ => null
            );

            headCreator.AddCreationRule(
                "/html/head/link[@type='text/css']",
                n =>
                {
                    var href = n.Attribute("href")?.Value;
                    // An empty or whitespace href is left as it is, but the link is still written
                    // out.
                    if (!string.IsNullOrWhiteSpace(href))
                    {
                        string hrefWithoutQS;
                        int index = href.IndexOf('?');
                        // Only a '?' after the first character starts a query to strip; an href
                        // that begins with '?' is kept whole and gets a second '?' appended.
                        if (index > 0)
                            hrefWithoutQS = href.Substring(0, index);
                        else
                            hrefWithoutQS = href;

                        // For example "/styles/a.css?x=1" with site version 1.2 becomes
                        // "/styles/a.css?1.2", so any old query is replaced.
                        n.SetAttributeValue("href", hrefWithoutQS + "?" + Uri.EscapeDataString(IUtil.GetSiteVersionNumber()));
                    }

                    return new LiteralHtml(n.ToString());
                }
            );

            this.HeadContent.Add(headCreator.CreateSimpleControl());

            if (ObteLioConfig.OutputAnalytics)
            {
                this.HeadContent.Add(new LiteralHtml(@"<!-- Global site tag (gtag.js) - Google Analytics -->
<script async src=""https://www.googletagmanager.com/gtag/js?id=UA-00000000-0""></script>
<script>
  window.dataLayer = window.dataLayer || [];
  function gtag(){dataLayer.push(arguments);}
  gtag('js', new Date());

  gtag('config', 'UA-00000000-0');
</script>", false));
            }

            var creator = new XControlCreator(xdoc)
            {
                StartingPath = "/html/body"
            };

            // The body gets the same rules and replacements that each tab gets inside
            // AddMainContentCreatorRules.
            this.AddMainContentCreatorRules(creator);
            this.AddLiteralReplacements(creator);

            this.MainContent.Add(creator.CreateSimpleControl());
        }
        /// <summary>
        /// Each tab-block becomes a TabBlock with one TabContent per direct tab child. Each tab is
        /// built by a new creator rooted at that tab, and this method is called again on that
        /// creator. As a result, tab-blocks nested in tabs work, and subclass overrides apply at
        /// every depth.
        /// </summary>
        protected virtual void AddMainContentCreatorRules(XControlCreator xmlBodyCreator)
        {
            xmlBodyCreator.AddCreationRule(
                "//tab-block",
                el => new TabBlock(
                    el.Elements("tab").Select(
                        e =>
                        {
                            var creator = new XControlCreator(e);
                            this.AddMainContentCreatorRules(creator);
                            this.AddLiteralReplacements(creator);

                            return new TabContent(
                                e.Attribute("name")?.Value,
                                creator.CreateSimpleControl()
                            );
                        }
                    )
                )
            );

            xmlBodyCreator.AddCreationRule(
                "//example-code",
                el => new ExampleCode
                {
                    Href = el.Attribute("href")?.Value,
                    Title = el.Value
                }
            );
        }
        /// <summary>
        /// Placeholders such as ${Documentation.Branch} in the content are replaced with values
        /// from the docs commit.
        /// </summary>
        protected virtual void AddLiteralReplacements(XControlCreator xmlBodyCreator)
        {
            xmlBodyCreator.AddLiteralReplacementRule("${Documentation.Commit}", IUtil.DocsGitHubCommit.Commit);
            xmlBodyCreator.AddLiteralReplacementRule("${Documentation.ShortCommit}", IUtil.DocsGitHubCommit.ShortCommit);
            xmlBodyCreator.AddLiteralReplacementRule("${Documentation.Branch}", IUtil.DocsGitHubCommit.Branch);
        }
    }
}
