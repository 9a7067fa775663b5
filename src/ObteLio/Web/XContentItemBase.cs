using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace ObteLio.Web
{
    /// <summary>
    /// Defines a content item backed by an xml file.
    /// </summary>
    public abstract class XContentItemBase : ContentItemBase
    {
        /// <summary>
        /// Gets the main title of the item. This should not be suffixed with the site-name.
        /// </summary>
        public override string Title
        {
            get
            {
                var xdoc = this.XDocument;
                // Items built with the parameterless constructor have no document, so their title
                // is null.
                if (xdoc == null)
                    return null;

                return xdoc.XPathSelectElement("//title")?.Value;
            }
        }
        /// <summary>
        /// Gets the first paragraph of the item body.
        /// </summary>
        public override string Abstract { get; }
        /// <summary>
        /// Gets the body of the item, without additoinal elements that might be placed around it (such as breadcrumb).
        /// </summary>
        public override string BodyXHtml { get; }
        /// <summary>
        /// Gets the body of the item, with all unicode converted to ascii, suitable for indexing.
        /// </summary>
        public override string BodyText { get; }
        /// <summary>
        /// Gets the page's published date/time.
        /// </summary>
        public override DateTime PublishedDate
        {
            get
            {
                // Items without a file fall back to a fixed date.
                return this.File?.LastWriteTimeUtc ?? new DateTime(2003, 1, 1);
            }
        }
        /// <summary>
        /// Gets tags for the item.
        /// </summary>
        public override IEnumerable<string> Tags
        {
            get
            {
                return IUtil.XDoc.ParseTagsFromMetaKeywords(XDocument);
            }
        }

        /// <summary>
        /// Gets the file system info associated with this item.
        /// </summary>
        public FileInfo File { get; }
        /// <summary>
        /// Gets the XDocument read from the file associated with this item.
        /// </summary>
        public XDocument XDocument { get; }
        /// <summary>
        /// Gets the body element.
        /// </summary>
        public XElement BodyXElement { get; }

        /// <summary>
        /// Leaves every property null.
        /// </summary>
        protected XContentItemBase()
        {
        }
        /// <summary>
        /// Initializes a new IContentPage from the specified XDocument.
        /// </summary>
        protected XContentItemBase(XDocument document)
            : this(null, document)
        {
        }
        /// <summary>
        /// Initializes a new IContentPage from the specified file info.
        /// </summary>
        protected XContentItemBase(FileInfo file)
            : this(file, null)
        {
        }
        /// <summary>
        /// Initializes a new IContentPage from the specified file info with the corresponding XDocument.
        /// </summary>
        protected XContentItemBase(FileInfo file, XDocument document)
        {
            // At least one of file or document is required.
            if ((file == null) && (document == null))
                throw new ArgumentNullException(nameof(file));

            try
            {
                // A supplied document takes precedence, and the file is then only recorded.
                if (document == null)
                    document = IUtil.XDoc.LoadFromFileWithoutNamespaces(file.FullName);
            }
            catch (XmlException ex)
            {
                // Wraps the parse error with the file path. The original exception is kept as the
                // inner exception.
                throw new XmlException("The content page at \"" + file.FullName + "\" encountered an error attempting to load the associated XML document: " + ex.Message, ex);
            }

            this.File = file;
            this.XDocument = document;

            var body = new StringBuilder();
            // Text of each top-level body element, one per line, with the breadcrumb filtered out
            // by the XPath rather than removed.
            foreach (var element in this.XDocument.XPathSelectElements("//body/*[not(@id='breadcrumb')]"))
            {
                body.AppendLine(element.Value);
            }

            this.BodyText = body.ToString();
            // Inner XML of the first paragraph directly under body, or null when there is none.
            this.Abstract = this.XDocument.XPathSelectElement("//body/p")?.CreateNavigator().InnerXml;
            // A body element is required: without one, the breadcrumb lookup below throws.
            this.BodyXElement = this.XDocument.XPathSelectElement("//body");

            // The breadcrumb is removed from the shared XDocument, including a document passed in
            // by the caller.
            var ul = this.BodyXElement.XPathSelectElement("//body/ul[@id='breadcrumb']");
            if (ul != null)
                ul.Remove();

            // Taken after the breadcrumb is removed, so BodyXHtml excludes it.
            this.BodyXHtml = this.BodyXElement.CreateNavigator().InnerXml;
        }
    }
}
