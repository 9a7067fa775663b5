/*
 * Calls IUtil's static helpers directly, with no running site. It covers lenient HTML loading into
 * XDocument and XmlDocument, reading meta tags, the two Markdown conversions and a file-name
 * helper.
 */
using System.IO;
using System.Text;
using ObteLio.Web;
using Xunit;

namespace ObteLio.Tests
{
    public class IUtilTests
    {
        /// <summary>
        /// Uses entities that XML does not predefine, such as &amp;nbsp; and &amp;copy;, plus an
        /// xmlns declaration and an og: prefix that is never declared. Strict XML parsing would
        /// reject this markup, and both lenient loaders must accept it.
        /// </summary>
        private const string Page = "<html xmlns=\"http://www.w3.org/1999/xhtml\"><head><title>A&nbsp;B</title>"
            + "<meta name=\"keywords\" content=\"build, deploy,,ci\" /><meta name=\"og:title\" content=\"&copy; Inc\" /></head>"
            + "<body><og:image src=\"x.png\" /><p>&copy; 2020</p></body></html>";

        [Fact]
        public void LenientLoadersReadHtmlEntitiesAndUndeclaredPrefixes()
        {
            var xdoc = IUtil.XDoc.LoadFromFileWithoutNamespaces(new MemoryStream(Encoding.UTF8.GetBytes(Page)));
            // The xmlns attribute is removed, so elements can be looked up by plain names.
            Assert.Null(xdoc.Root.Attribute("xmlns"));
            Assert.Equal("A\u00a0B", xdoc.Root.Element("head").Element("title").Value);
            // The undeclared prefix is dropped, so og:image is found as "image".
            Assert.NotNull(xdoc.Root.Element("body").Element("image"));
            Assert.Equal("\u00a9 2020", xdoc.Root.Element("body").Element("p").Value);

            var xml = IUtil.Xml.LoadFromStringWithoutNamespaces(Page);
            Assert.False(xml.DocumentElement.HasAttribute("xmlns"));
            // Entities inside meta content are decoded too.
            Assert.Equal("\u00a9 Inc", IUtil.Xml.ParseMetaContent(xml, "og:title"));
        }

        [Fact]
        public void MetaKeywordsSplitOnCommasAndMissingMetasGiveNullOrEmpty()
        {
            var xdoc = IUtil.XDoc.LoadFromFileWithoutNamespaces(new MemoryStream(Encoding.UTF8.GetBytes(Page)));
            // Items are trimmed, and the empty item between the two commas is left out.
            Assert.Equal(new[] { "build", "deploy", "ci" }, IUtil.XDoc.ParseTagsFromMetaKeywords(xdoc));
            // A meta tag that is missing gives null, while a keywords meta with no content gives
            // an empty list.
            Assert.Null(IUtil.XDoc.ParseMetaContent(xdoc, "subtitle"));

            var xml = IUtil.Xml.LoadFromStringWithoutNamespaces("<html><head><meta name=\"keywords\" /></head></html>");
            Assert.Empty(IUtil.Xml.ParseTagsFromMetaKeywords(xml));
        }

        [Fact]
        public void ConvertPublicDropsRawHtmlAndMarksLinksNoFollow()
        {
            // The raw script block is removed and the external link gets rel="nofollow". Null
            // input gives an empty string rather than throwing.
            var html = IUtil.Markdown.ConvertPublic("<script>alert(1)</script>\n\n[site](http://example.com)");
            Assert.DoesNotContain("<script>", html);
            Assert.Contains("rel=\"nofollow\"", html);
            Assert.Equal(string.Empty, IUtil.Markdown.ConvertPublic(null));
        }

        [Fact]
        public void ConvertDocumentationGivesFrontMatterAsTitleAndMetas()
        {
            // The front matter between the --- lines becomes the title element and one meta per
            // other key. XDocument.Parse must accept the output, so the & in the title has to be
            // escaped.
            var xdoc = System.Xml.Linq.XDocument.Parse(IUtil.Markdown.ConvertDocumentation("---\ntitle: Builds & Pipelines\nsequence: 3\n---\n# Heading\n\nText"));
            Assert.Equal("Builds & Pipelines", xdoc.Root.Element("head").Element("title").Value);
            Assert.Equal("3", IUtil.XDoc.ParseMetaContent(xdoc, "sequence"));
            Assert.Contains("<p>Text</p>", xdoc.Root.Element("body").ToString());
        }

        [Theory]
        [InlineData("something.txt", "something")]
        [InlineData("archive.tar.gz", "archive.tar")]
        [InlineData("docs.v2/readme", "docs")]
        [InlineData("readme", "readme")]
        public void ReturnEverythingExceptWhatsAfterTheLastDot(string name, string expected)
        {
            // Only the last dot counts. For "docs.v2/readme" that dot sits in the folder name, so
            // "/readme" is cut off. A name with no dot comes back unchanged.
            Assert.Equal(expected, IUtil.Files.ReturnEverythingExceptWhatsAfterTheLastDot(name));
        }
    }
}
