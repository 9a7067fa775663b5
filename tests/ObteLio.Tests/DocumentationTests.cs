/*
 * Runs the documentation pages end to end over HTTP against the running sites shared through the
 * "sites" collection fixture. It covers topic pages built from .htm, Markdown and zipped sources,
 * redirects for missing, placeholder and moved topics, the product home page and the JSON
 * navigation tree. It also checks that files edited on the Local site show up on the next request.
 * Site.Get never follows redirects, so each 302 and its Location header can be checked directly.
 * The assertions rely on the topics the fixture puts in the documentation folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ObteLio.Tests
{
    /// <summary>
    /// Classes in this collection share one Sites instance, which xUnit injects through the
    /// constructor.
    /// </summary>
    [Collection("sites")]
    public class DocumentationTests
    {
        /// <summary>
        /// Prefix of the edit-source link on each topic page. Each link is this prefix plus the
        /// topic's source path under the product folder, such as builds.htm, getting-started.md or
        /// reference/%23.htm.
        /// </summary>
        private const string GitHub = "https://github.com/Privobex/privobex-docs/blob/master/buildmaster/";
        private readonly Sites sites;

        public DocumentationTests(Sites sites) => this.sites = sites;

        [Fact]
        public void TopicsFromHtmMarkdownAndZipRenderInTheDocumentationTemplate()
        {
            var site = this.sites.Default;
            // The expected "Last edited" text comes from builds.htm's last write time in UTC,
            // formatted as year-month-day, not from the current date.
            var today = File.GetLastWriteTimeUtc(Path.Combine(site.Docs, "buildmaster", "builds.htm")).ToString("yyyy-MM-dd");

            var html = site.GetText("/docs/buildmaster/builds");
            Assert.Contains("<title>Builds - buildmaster Documentation</title>", html);
            Assert.Contains("<p>About builds.</p>", html);
            // Singleline mode lets \s* span line breaks. The two child links must be adjacent list
            // items in this order.
            Assert.Matches("(?s)<ul>\\s*<li><a href=\"/docs/buildmaster/builds/artifacts\">Artifacts</a></li>\\s*<li><a href=\"/docs/buildmaster/builds/pipelines\">Pipelines</a></li>", html);
            Assert.Contains($"Last edited {today}", html);
            Assert.Contains($"href=\"{GitHub}builds.htm\"", html);
            Assert.Contains("/resources/scripts/privobex_documentationmenu2.js?1.0", html);

            // This topic's source is Markdown. Its subtitle becomes a p.subtitle element, and its
            // edit link ends in .md, so the link names the real source file.
            html = site.GetText("/docs/buildmaster/getting-started");
            Assert.Contains("<title>Getting Started - buildmaster Documentation</title>", html);
            Assert.Contains("<p class=\"subtitle\">First steps</p>", html);
            Assert.Contains("<p>Run the installer.</p>", html);
            Assert.Contains($"href=\"{GitHub}getting-started.md\"", html);

            // This topic comes from a zipped source, and its page is expected to carry the extra
            // generated-topic class.
            html = site.GetText("/docs/buildmaster/bundle/part");
            Assert.Contains("<title>Bundle Part - buildmaster Documentation</title>", html);
            Assert.Contains("<p>Zipped page.</p>", html);
            Assert.Contains("documentation-topic github-generated", html);

            // The reference folder's own page comes from reference/#.htm, and the edit link must
            // encode the # as %23.
            html = site.GetText("/docs/buildmaster/reference");
            Assert.Contains("<p>Reference home.</p>", html);
            Assert.Contains("<a href=\"/docs/buildmaster/reference/api\">API</a>", html);
            Assert.Contains($"href=\"{GitHub}reference/%23.htm\"", html);
        }

        /// <summary>
        /// Unknown and placeholder topics both redirect to the product home with a 404 query that
        /// holds the topic path, with its slash encoded as %2f. A moved topic redirects straight to
        /// its target.
        /// </summary>
        [Theory]
        [InlineData("/docs/buildmaster/no-such-topic", "/docs/buildmaster?404=buildmaster%2fno-such-topic")]
        [InlineData("/docs/buildmaster/future", "/docs/buildmaster?404=buildmaster%2ffuture")]
        [InlineData("/docs/buildmaster/moved", "/docs/buildmaster/builds")]
        public void MissingPlaceholderAndRedirectTopicsRedirect(string path, string location)
        {
            var response = this.sites.Default.Get(path);
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            Assert.Equal(location, response.Headers.Location.ToString());
        }

        [Fact]
        public void ProductHomeRendersItsPageAndIsNotFoundAfterAMissingTopic()
        {
            var response = this.sites.Default.Get("/docs/buildmaster");
            var html = response.Content.ReadAsStringAsync().Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("<h1>BuildMaster Documentation</h1>", html);
            Assert.Contains("<header class=\"site-header\">", html);

            // The same home URL with a 404 query answers 404, which is how the redirects above end
            // for a missing topic.
            Assert.Equal(HttpStatusCode.NotFound, this.sites.Default.Get("/docs/buildmaster?404=no-such-topic").StatusCode);
        }

        [Fact]
        public void NavigationTreeIsTheProductsTopicsExpandedAlongThePath()
        {
            var site = this.sites.Default;
            var text = site.GetText("/tree.json?path=/docs/buildmaster/builds");
            var nodes = (JArray)JObject.Parse(text)["tree"]["nodes"];
            // The order is checked exactly. The placeholder and redirecting topics stay in the
            // tree even though their own URLs redirect.
            Assert.Equal(new[] { "Getting Started", "Builds", "Reference", "Bundle", "Future", "Moved" }, nodes.Select(n => (string)n["name"]));

            // Index 1 is Builds, given the order checked above.
            var builds = nodes[1];
            Assert.Equal("/docs/buildmaster/builds", (string)builds["href"]);
            // Builds is the requested path, so it must be both expanded and selected, with its
            // children listed.
            Assert.True((bool)builds["expanded"] && (bool)builds["selected"]);
            Assert.Equal(new[] { "Artifacts", "Pipelines" }, builds["nodes"].Select(n => (string)n["name"]));
            Assert.Equal("triggers", (string)builds["headings"][0]["id"]);
            Assert.Equal("First steps", (string)nodes[0]["description"]);
            // Getting Started is off the requested path, so it stays collapsed, though its
            // description is still included.
            Assert.False((bool)nodes[0]["expanded"]);
            Assert.True((bool)nodes[4]["placeholder"]);
            // Assert.Empty fails on a missing key, so Reference must have a headings array that is
            // empty.
            Assert.Empty(nodes[2]["headings"]);

            // The default output is compact JSON on one line. Adding the bare indent flag gives
            // indented, multi-line output.
            Assert.DoesNotContain("\n", text);
            Assert.Contains("\n", site.GetText("/tree.json?path=/docs/buildmaster/builds&indent"));
        }

        [Theory]
        [InlineData("/tree.json")]
        [InlineData("/tree.json?path=/docs/buildmaster")]
        public void NavigationTreeNeedsAPathOfThreeParts(string path)
        {
            // A request with no path, or with a path of only two segments, fails with 500 and no
            // tree in the body.
            var response = this.sites.Default.Get(path);
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.DoesNotContain("\"tree\"", response.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void AddedAndEditedTopicsShowOnTheNextRequestInLocalDevelopment()
        {
            var site = this.sites.Local;
            var file = Path.Combine(site.Docs, "buildmaster", "deploy.htm");
            // Before the file is written, deploy is an unknown topic and redirects like any
            // missing one.
            Assert.Equal(HttpStatusCode.Found, site.Get("/docs/buildmaster/deploy").StatusCode);

            site.Write(file, "<html><head><title>Deploy</title></head><body><p>First text.</p></body></html>");
            Assert.Contains("<p>First text.</p>", site.GetText("/docs/buildmaster/deploy"));

            // The second write must replace the first text on the very next request, so nothing
            // from the first version may be cached.
            site.Write(file, "<html><head><title>Deploy</title></head><body><p>Second text.</p></body></html>");
            var html = site.GetText("/docs/buildmaster/deploy");
            Assert.Contains("<p>Second text.</p>", html);
            // After two writes, the tree must list Deploy once, not once per write.
            Assert.Single(JObject.Parse(site.GetText("/tree.json?path=/docs/buildmaster/deploy"))["tree"]["nodes"].Where(n => (string)n["name"] == "Deploy"));
        }
    }
}
