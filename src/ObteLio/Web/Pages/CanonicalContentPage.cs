/*
 * Serves a page whose markup comes from an XHTML content file, loaded lazily on the first access
 * to XContent. During initialization, meta tags in the file's head choose the template, title and
 * extra client resources. Two creators are then set up to turn head and body into controls, with
 * filter and placeholder rules. CreateChildControls fills the head, main and sidebar collections
 * from those creators, or writes an error message when the file did not load. Subclasses can
 * override loading, the body rules and the literal replacements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.XPath;
using ObteLio.Web.Controls;
using ObteLio.Web.Resources;
using Privobex.Web;
using Privobex.Web.ClientResources;
using Privobex.Web.Controls;
using Privobex.Web.PageFree;
using Privobex.Web.Controls.SimpleHtml;

namespace ObteLio.Web.Pages
{
    internal class CanonicalContentPage : CanonicalPrivobexDotComPageBase
    {
        /// <summary>
        /// Template file name read by the base to find the layout; initialization replaces it with
        /// the value derived from the MasterPageFile meta.
        /// </summary>
        private string fauxMasterPagePath = "content.htm";
        private Lazy<XDocument> _xContent;
        private SimpleVirtualCompositeControl additionalSideBarContent;
        private bool hasForm;

        public CanonicalContentPage(string htmlContentPath = null)
        {
            this.HtmlContentPath = htmlContentPath;
            // Lazy, so the file is read once, on the first access to XContent, which can come
            // through GetMetaContent.
            this._xContent = new Lazy<XDocument>(this.LoadXDocument);
        }

        protected override IEnumerable<string> Tags
        {
            get
            {
                // Takes the keywords meta split on commas and trims each entry. For example, "a,
                // b,," yields a and b, and no meta gives an empty sequence.
                return (this.GetMetaContent("keywords") ?? "")
                    .Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(t => t.Trim());
            }
        }
        protected internal override bool RequireSsl
        {
            // Case-sensitive exact match: only the value "true" requires SSL.
            get { return this.GetMetaContent("require-ssl") == "true"; }
        }

        protected override string FauxMasterPagePath => this.fauxMasterPagePath;
        protected virtual string HtmlContentPath { get; private set; }
        protected XDocument XContent => this._xContent.Value;
        protected virtual XControlCreator HeadContentCreator { get; private set; }
        protected virtual XControlCreator MainContentCreator { get; private set; }

        /// <summary>
        /// Returns the content attribute of the first meta with that name anywhere in the document,
        /// or null when the document, element or attribute is missing.
        /// </summary>
        protected internal string GetMetaContent(string metaName) => this.XContent?.XPathSelectElement("//meta[@name='" + metaName + "']")?.Attribute("content")?.Value;

        protected override Task InitializeAsync()
        {
            if (this.XContent != null)
                this.InitializeXContent();

            return base.InitializeAsync();
        }

        private void InitializeXContent()
        {
            // Legacy master names map by suffix, ignoring case. No meta gives content.htm, and an
            // unmatched value is used as given.
            string masterPageFile = this.GetMetaContent("MasterPageFile");

            if (masterPageFile == null)
                masterPageFile = "content.htm";
            else if (masterPageFile.EndsWith("Main.Master", StringComparison.OrdinalIgnoreCase))
                masterPageFile = "main.htm";
            else if (masterPageFile.EndsWith("Blank.Master", StringComparison.OrdinalIgnoreCase))
                masterPageFile = "blank.htm";
            else if (masterPageFile.EndsWith("BlankNoForm.Master", StringComparison.OrdinalIgnoreCase))
                masterPageFile = "blank.htm";
            else if (masterPageFile.EndsWith("Content.Master", StringComparison.OrdinalIgnoreCase))
                masterPageFile = "content.htm";

            this.fauxMasterPagePath = masterPageFile;

            // A title already set is kept; otherwise the head's title text is used.
            this.Title = this.Title ?? this.XContent.Root.Element("head")?.Element("title")?.Value;

            this.HeadContentCreator = new XControlCreator(this.XContent) { StartingPath = "/html/head" };
            // Rules returning null drop these head nodes, so the control meta tags and the title
            // never reach the output.
            this.HeadContentCreator.AddCreationRule("/html/head//title", n => null);
            this.HeadContentCreator.AddCreationRule("/html/head/meta[@name='MasterPageFile']", n => null);
            this.HeadContentCreator.AddCreationRule("/html/head/meta[@name='FormAction']", n => null);
            this.HeadContentCreator.AddCreationRule("/html/head/meta[@name='SideBarName']", n => null);
            this.HeadContentCreator.AddCreationRule("/html/head/meta[@name='remarketing']", n => null);
            this.HeadContentCreator.AddCreationRule("/html/head/meta[@name='include-client-resources']", n => null);
            this.HeadContentCreator.AddCreationRule("/html/head/meta[@name='show-headings-in-nav']", n => null);
            this.HeadContentCreator.AddCreationRule("/html/head/link[@type='text/css']", n => 
            {
                var href = n.Attribute("href")?.Value;
                if (!string.IsNullOrWhiteSpace(href))
                {
                    string cleanHref;
                    var questionMarkPosition = href.IndexOf('?');
                    // Strips any existing query and appends the escaped site version, so "a.css?x"
                    // becomes "a.css?" followed by the version. A '?' at position 0 is kept,
                    // because only a position above 0 counts.
                    if (questionMarkPosition > 0)
                    {
                        cleanHref = href.Substring(0, questionMarkPosition);
                    }
                    else
                    {
                        cleanHref = href;
                    }

                    n.SetAttributeValue("href", $"{cleanHref}?{Uri.EscapeDataString(IUtil.GetSiteVersionNumber())}");
                }

                return new LiteralHtml(n.ToString());
            });

            // Each check compares the whole meta value, so only a single resource name is ever
            // matched.
            var stuffToInclude = this.GetMetaContent("include-client-resources");
            if (string.Equals(stuffToInclude, "fancybox131", StringComparison.OrdinalIgnoreCase))
                this.IncludeClientResource(PrivobexDotComCR.fancybox131);
            if (string.Equals(stuffToInclude, "knockoutjs", StringComparison.OrdinalIgnoreCase))
                this.IncludeClientResource(PrivobexLibWebCR.knockout);
            if (string.Equals(stuffToInclude, "select2", StringComparison.OrdinalIgnoreCase))
                this.IncludeClientResource(PrivobexLibCR.select2);

            this.MainContentCreator = new XControlCreator(this.XContent) { StartingPath = "/html/body" };
            // Recorded so that CreateChildControls adds the form validation script.
            this.hasForm = this.XContent.XPathSelectElement("/html/body//form") != null;
            this.AddMainContentCreatorRules(this.MainContentCreator);
            this.AddLiteralReplacements(this.MainContentCreator);
        }
        protected override void CreateChildControls()
        {
            if (this.XContent == null)
            {
                // A missing file still renders: the messages go into the main content and the
                // sidebar is added as usual.
                this.MainContent.Add("A content file at " + this.HtmlContentPath + " could not be loaded.");

                // The flag is set only by the base LoadXDocument, so an override that skips the
                // base shows this message.
                if (!this.LoadXDocumentCalled)
                    this.MainContent.Add("LoadXDocument was not overriden/called.");

                this.SideBarContent.Add(this.CreateSideBarControl());
                return;
            }

            this.HeadContent.Add(this.HeadContentCreator.CreateSimpleControl());
            this.MainContent.Add(this.MainContentCreator.CreateSimpleControl());
            if (this.hasForm)
                this.HeadContent.AddLiteral("<script type=\"text/javascript\">$(function () { AhValidation.InitializeForms(); });</script>");

            this.SideBarContent.Add(this.CreateSideBarControl());
            // Filled by the AdditionalSideBarContent rule while the body controls are created
            // above, so this check must come after that call.
            if (this.additionalSideBarContent != null)
                this.SideBarContent.Add(this.additionalSideBarContent);
        }

        private bool LoadXDocumentCalled;
        protected virtual XDocument LoadXDocument()
        {
            this.LoadXDocumentCalled = true;

            // A null HtmlContentPath combines to the WebContent folder itself; File.Exists is
            // false for a directory, so null is returned.
            var path = System.IO.Path.Combine(ObteLioConfig.HtmlContentPath, "WebContent", this.HtmlContentPath ?? "");
            if (!System.IO.File.Exists(path))
                return null;

            return IUtil.XDoc.LoadFromFileWithoutNamespaces(path);
        }

        protected virtual void AddMainContentCreatorRules(XControlCreator xmlBodyCreator)
        {
            // Moves the element's children into the sidebar as literal HTML and drops the element
            // from the body.
            xmlBodyCreator.AddCreationRule("//AdditionalSideBarContent", el => { this.additionalSideBarContent = new SimpleVirtualCompositeControl(el.Elements().Select(e => new LiteralHtml(e.ToString()))); return null; });
            // Each tab gets its own creator with the same rules and replacements, applied
            // recursively, so nested tab blocks and placeholders work inside tabs.
            xmlBodyCreator.AddCreationRule("//tab-block", el => new TabBlock(el.Elements("tab").Select(e => { var creator = new XControlCreator(e); this.AddMainContentCreatorRules(creator); this.AddLiteralReplacements(creator); return new TabContent(e.Attribute("name")?.Value, creator.CreateSimpleControl()); })));
            xmlBodyCreator.AddCreationRule("//example-code", el => new ExampleCode { Href = el.Attribute("href")?.Value, Title = el.Value });
        }
        protected virtual void AddLiteralReplacements(XControlCreator xmlBodyCreator)
        {
            // Replaces these placeholder strings in the body with the documentation commit and
            // branch values.
            xmlBodyCreator.AddLiteralReplacementRule("${Documentation.Commit}", IUtil.DocsGitHubCommit.Commit);
            xmlBodyCreator.AddLiteralReplacementRule("${Documentation.ShortCommit}", IUtil.DocsGitHubCommit.ShortCommit);
            xmlBodyCreator.AddLiteralReplacementRule("${Documentation.Branch}", IUtil.DocsGitHubCommit.Branch);
        }
    }
}
