using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

#if Otter
namespace Privobex.Otter.Web
#elif Hedgehog
namespace Privobex.Hedgehog.Web
#elif BuildMaster
namespace Privobex.BuildMaster.Web
#else
namespace ObteLio.Web
#endif
{
    internal sealed class DocumentationNode : XContentItemBase
    {
        private string overriddenTitle = null;
        private DateTime? overriddenPublishedDate = null;

        public DocumentationNode Parent { get; }
        public string OriginalUrlTitle { get; }
        public override string CanonicalUrlTitle { get; }


        public IEnumerable<DocumentationNode> Descendants() => this.ChildNodes.SelectMany(c => new[] { c }.Concat(c.Descendants()));

        public int Sequence { get; }

        public bool DisplayChildTopics { get; }

        public override string Title => this.overriddenTitle ?? base.Title;

        public override DateTime PublishedDate => this.overriddenPublishedDate ?? base.PublishedDate;

        public string SubTitle { get; }

        public ICollection<DocumentationNode> ChildNodes { get; } = new List<DocumentationNode>();

        public bool IsDirectoryDocument { get; internal set; }

        public bool IsPlaceholder { get; }

        public bool IsGenerated { get; }

        public override string AbsoluteUrlPath => "/docs/" + this.CanonicalUrlTitle;

        public bool AutoExpand { get; }

        public bool ShowHeadingsInNav { get; }

        public string Redirect { get; }

        public DocumentationNode(string title)
        {
            this.overriddenTitle = title;
        }
        public DocumentationNode(XDocument xdoc, DocumentationNode parent, string pathRelativeToParent, DateTime? modified = null)
            : this(null, xdoc, parent)
        {
            this.overriddenPublishedDate = modified;
            this.IsGenerated = true;
            this.CanonicalUrlTitle = parent.CanonicalUrlTitle.TrimEnd('/') + "/" + pathRelativeToParent.Trim('/');
            this.OriginalUrlTitle = parent.OriginalUrlTitle.TrimEnd('/') + "/" + pathRelativeToParent.Trim('/');
        }
        public DocumentationNode(FileInfo file, XDocument xdoc, DocumentationNode parent, string relativeUrlPath)
            : this(file, xdoc, parent)
        {
            this.OriginalUrlTitle = relativeUrlPath.TrimEnd('/', '#');
            this.CanonicalUrlTitle = canonicalTitleRegex.Replace(relativeUrlPath.ToLower(), string.Empty).TrimEnd('/');
        }
        private DocumentationNode(FileInfo file, XDocument xdoc, DocumentationNode parent)
            : base(file, xdoc)
        {
            this.Parent = parent;
            this.SubTitle = IUtil.XDoc.ParseMetaContent(this.XDocument, "subtitle");
            this.Sequence = AH.ParseInt(IUtil.XDoc.ParseMetaContent(this.XDocument, "sequence")) ?? 500;
            this.DisplayChildTopics = IUtil.XDoc.ParseMetaContent(this.XDocument, "display-child-topics")?.ToLower() != "false";
            this.IsPlaceholder = IUtil.XDoc.ParseMetaContent(this.XDocument, "placeholder")?.ToLower() == "true";
            this.AutoExpand = IUtil.XDoc.ParseMetaContent(this.XDocument, "auto-expand")?.ToLower() == "true";
            this.ShowHeadingsInNav = IUtil.XDoc.ParseMetaContent(this.XDocument, "show-headings-in-nav")?.ToLower() == "true";
            this.Redirect = IUtil.XDoc.ParseMetaContent(this.XDocument, "redirect");
        }

        public IEnumerable<(string id, string title)> GetHeadings()
        {
            if (!this.ShowHeadingsInNav)
                return Enumerable.Empty<(string id, string title)>();

            return from n in this.BodyXElement.Descendants()
                   where n.Attribute("id") != null && n.Attribute("data-title") != null
                   select (id: n.Attribute("id").Value, title: n.Attribute("data-title").Value);
        }

        public static DocumentationNode CreateFromFile(FileInfo file, DocumentationNode parent)
        {
            string urlPath = IUtil.Files.ReturnEverythingExceptWhatsAfterTheLastDot(file.FullName);
            urlPath = urlPath.Substring(DocumentationManager.Instance.ContentRootPath.Length).Trim().Replace(" ", "-").Replace(@"\", "/");

            if (!string.Equals(file.Extension, ".md", StringComparison.OrdinalIgnoreCase))
                return new DocumentationNode(file, null, parent, urlPath);

            using (var fileReader = file.OpenRead())
            using (var reader = new StreamReader(fileReader))
            {
                try
                {
                    var xdoc = XDocument.Parse(IUtil.Markdown.ConvertDocumentation(reader.ReadToEnd()));

                    return new DocumentationNode(file, xdoc, parent, urlPath);
                }
                catch (XmlException ex)
                {
                    Privobex.Diagnostics.Logger.Error($"XML error occurred while parsing file '{file.FullName}': {ex}");
                    throw new Exception($"XML error occurred while parsing file '{file.FullName}', Line {ex.LineNumber}, position {ex.LinePosition}, underlying error is: {ex.Message}. The full message and stack trace has been logged.");
                }
            }
        }
    }
}
