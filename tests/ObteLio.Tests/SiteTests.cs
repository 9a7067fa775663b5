/*
 * Covers site-wide behaviour of the running sites: root redirects, robots.txt, the not-found page,
 * content pages and their template features, static files and client resources, redirect rules,
 * HTTPS redirection, logging and analytics. Most tests use the Default site. Tests about settings
 * compare it with the Local or Ssl site and assert the behaviour each is expected to have. Several
 * tests write files under the site's App or Docs folder before requesting them, and those files
 * stay in place for later tests on the same site.
 */
using System.Diagnostics;
using System.IO;
using System.Net;
using Xunit;

namespace ObteLio.Tests
{
    [Collection("sites")]
    public class SiteTests
    {
        private readonly Sites sites;

        public SiteTests(Sites sites) => this.sites = sites;

        [Fact]
        public void RootAndDocsRedirectToTheDocumentationHome()
        {
            // Both the root and /docs redirect with 302 to the same absolute documentation
            // address. The Local site is expected to point at a local host instead.
            foreach (var path in new[] { "/", "/docs" })
            {
                var response = this.sites.Default.Get(path);
                Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                Assert.Equal("https://privobex.com/support/documentation", response.Headers.Location.ToString());
            }

            Assert.Equal("http://privobex.localhost/support/documentation", this.sites.Local.Get("/docs").Headers.Location.ToString());
        }

        [Fact]
        public void RobotsTxtIsMissingUnlessIndexingIsDisallowed()
        {
            // robots.txt exists only on the Local site, where it disallows everything.
            Assert.Equal(HttpStatusCode.NotFound, this.sites.Default.Get("/robots.txt").StatusCode);

            var response = this.sites.Local.Get("/robots.txt");
            Assert.Equal("text/plain", response.Content.Headers.ContentType.MediaType);
            // Carriage returns are stripped so the check does not depend on line endings.
            Assert.Equal("User-agent: *\nDisallow: /\n", response.Content.ReadAsStringAsync().Result.Replace("\r", ""));
        }

        [Fact]
        public void UnknownUrlGivesTheNotFoundPageInsideTheTemplate()
        {
            var response = this.sites.Default.Get("/no/such/page");
            var html = response.Content.ReadAsStringAsync().Result;
            Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
            Assert.Contains("<title>Page Not Found</title>", html);
            Assert.Contains("<h1>Page not found</h1>", html);
            Assert.Contains("<header class=\"site-header\">", html);
        }

        [Fact]
        public void ContentPagesRenderInsideTheTemplateWithTabsExamplesAndGitTokens()
        {
            var site = this.sites.Default;
            // This page uses the short-commit and branch tokens, a tab-block, an example-code
            // element and a stylesheet link whose old query must be replaced by ?1.0.
            site.Write(Path.Combine(site.App, "WebContent", "guides", "setup.htm"), "<html><head><title>Setup</title><link rel=\"stylesheet\" type=\"text/css\" href=\"/x.css?old=1\" /></head>"
                + "<body><p>At ${Documentation.ShortCommit} on ${Documentation.Branch}</p><tab-block><tab name=\"Linux\">apt</tab><tab name=\"Windows\">msi</tab></tab-block>"
                + "<example-code href=\"/files/example.txt\">Example</example-code></body></html>");
            // A folder's "#.htm" file is served as the folder's own URL, /guides.
            site.Write(Path.Combine(site.App, "WebContent", "guides", "#.htm"), "<html><head><title>Guides</title></head><body><p>All guides.</p></body></html>");
            site.Write(Path.Combine(site.App, "files", "example.txt"), "first line\n<second>");
            // The expected short commit is the first 8 characters of the full hash of HEAD in the
            // Docs folder. The checks below also expect that repository's branch to be main.
            var git = Process.Start(new ProcessStartInfo("git", "rev-parse HEAD") { WorkingDirectory = site.Docs, UseShellExecute = false, RedirectStandardOutput = true });
            var shortCommit = git.StandardOutput.ReadToEnd().Substring(0, 8);

            var html = site.GetText("/guides/setup");
            Assert.Contains("<title>Setup</title>", html);
            Assert.Contains($"<p>At {shortCommit} on main</p>", html);
            // The page also carries a footer line naming the commit and branch.
            Assert.Contains($"help.example @ {shortCommit} (main)", html);
            Assert.Contains("href=\"/x.css?1.0\"", html);
            // A tab-block becomes a list of tab names followed by a div of bodies, in the same
            // order.
            Assert.Contains("<ul class=\"tabs\"><li>Linux</li><li>Windows</li></ul><div class=\"bodies\"><div>apt</div><div>msi</div></div>", html);
            // example-code inlines the linked file into a textarea with its HTML escaped. Carriage
            // returns are stripped before comparing.
            Assert.Contains("first line\n&lt;second&gt;</textarea>", html.Replace("\r", ""));
            Assert.Contains("<p>All guides.</p>", site.GetText("/guides"));

            site = this.sites.Local;
            site.Write(Path.Combine(site.App, "WebContent", "plain.htm"), "<html><head><title>Plain</title></head><body><p>${Documentation.Branch}</p></body></html>");
            // On the Local site the branch token renders as "unknown". The logging test below
            // expects that site to log a git error.
            Assert.Contains("<p>unknown</p>", site.GetText("/plain"));
        }

        [Fact]
        public void StaticFilesComeFromTheDocumentationAndSiteFolders()
        {
            var site = this.sites.Default;
            site.Write(Path.Combine(site.App, "WebContent", "downloads", "notes.txt"), "notes");
            site.Write(Path.Combine(site.App, "files", "setup.txt"), "setup");
            // The first file comes from the documentation folder, and the next two come from the
            // app's WebContent and files folders.
            Assert.Equal("logo", site.GetText("/buildmaster/logo.txt"));
            Assert.Equal("notes", site.GetText("/downloads/notes.txt"));
            Assert.Equal("setup", site.GetText("/files/setup.txt"));
            // The documentation menu script is served and refers to /tree.json, which the
            // navigation tree tests cover.
            Assert.Contains("/tree.json", site.GetText("/resources/scripts/privobex_documentationmenu2.js"));
            Assert.Equal(HttpStatusCode.NotFound, site.Get("/resources/scripts/missing.js").StatusCode);
        }

        [Fact]
        public void ClientResourcesLinkedInTheHeadAreServed()
        {
            var site = this.sites.Default;
            var html = site.GetText("/docs/buildmaster");
            // Each pair is a script URL that must appear in the head and a word its served file
            // must contain.
            foreach (var (url, text) in new[] { ("/resources/PrivobexLib/jquery.min.js", "jQuery"), ("/resources/PrivobexLibWeb/ah.js", "AhValidation") })
            {
                Assert.Contains($"<script type=\"text/javascript\" src=\"{url}\"></script>", html);
                Assert.Contains(text, site.GetText(url));
            }

            // jQuery must be linked before ah.js.
            Assert.True(html.IndexOf("jquery.min.js") < html.IndexOf("ah.js"));
            Assert.Equal(HttpStatusCode.NotFound, site.Get("/resources/PrivobexLib/missing.js").StatusCode);
        }

        [Theory]
        [InlineData("/docs/buildmaster/old-page?x=1", null, HttpStatusCode.MovedPermanently, "/docs/buildmaster/new-page?x=1")]
        [InlineData("/temp-page", null, HttpStatusCode.Found, "http://elsewhere.test/page")]
        [InlineData("/any/page?q=2", "olddomain.test", HttpStatusCode.MovedPermanently, "http://newdomain.test/?q=2")]
        [InlineData("/docs/hedgehog/old", null, HttpStatusCode.MovedPermanently, "https://blog.example/hedgehog-is-dead-long-live-buildmaster")]
        [InlineData("/any/page?q=2", "www.site.test", HttpStatusCode.Found, "http://site.test:{port}/any/page?q=2")]
        [InlineData("/guides/setup/?q=3", null, HttpStatusCode.MovedPermanently, "/guides/setup?q=3")]
        [InlineData("/Guides/Setup", null, HttpStatusCode.MovedPermanently, "/guides/setup")]
        public void RedirectsFollowTheirRules(string path, string host, HttpStatusCode status, string location)
        {
            var response = this.sites.Default.Get(path, host);
            Assert.Equal(status, response.StatusCode);
            // The port is only known at run time, so the {port} placeholder is filled in here.
            Assert.Equal(location.Replace("{port}", this.sites.Default.Port.ToString()), response.Headers.Location.ToString());
        }

        [Fact]
        public void UpperCaseSdkPathsAndFilesAreNotRedirected()
        {
            var site = this.sites.Default;
            // A file with upper-case letters is served at its own case instead of being redirected
            // to lower case. An upper-case /sdk path gives 404 rather than a redirect.
            site.Write(Path.Combine(site.App, "WebContent", "Guides", "Read.TXT"), "read");
            Assert.Equal("read", site.GetText("/Guides/Read.TXT"));
            Assert.Equal(HttpStatusCode.NotFound, site.Get("/sdk/Missing/Type").StatusCode);
        }

        [Fact]
        public void EditedRedirectsCountFromTheNextRequestInLocalDevelopment()
        {
            var site = this.sites.Local;
            Assert.Equal(HttpStatusCode.NotFound, site.Get("/before").StatusCode);
            // Adding redirects.xml to the Docs folder must take effect on the next request, giving
            // a temporary redirect from /before to /after.
            site.Write(Path.Combine(site.Docs, "redirects.xml"), "<redirects><temporary from=\"/before\" to=\"/after\" /></redirects>");
            Assert.Equal("/after", site.Get("/before").Headers.Location.ToString());
        }

        [Fact]
        public void SslEnabledRedirectsHttpGetsToHttps()
        {
            // On the Ssl site an HTTP GET is redirected with 302 to the https URL on the same
            // host, with no port and with the query kept.
            var response = this.sites.Ssl.Get("/docs/buildmaster?x=1");
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            Assert.Equal("https://127.0.0.1/docs/buildmaster?x=1", response.Headers.Location.ToString());
        }

        [Fact]
        public void LoggingAppendsMessagesAtOrAboveTheMinimumLevel()
        {
            var site = this.sites.Local;
            site.Get("/docs/buildmaster");
            // The Local site appends to obtelio.log in its run folder, including Debug messages.
            // The Default site writes no log file at all.
            Assert.Contains("[Debug] Error determining git commit ID and branch:", File.ReadAllText(Path.Combine(site.RunDir, "obtelio.log")));
            Assert.False(File.Exists(Path.Combine(this.sites.Default.RunDir, "obtelio.log")));
        }

        [Fact]
        public void AnalyticsAreInTheHeadOnlyWhenOutputAnalyticsIsOn()
        {
            // The analytics script tag is present on the Local site and absent on the Default
            // site.
            Assert.Contains("googletagmanager.com/gtag/js", this.sites.Local.GetText("/docs/buildmaster"));
            Assert.DoesNotContain("googletagmanager", this.sites.Default.GetText("/docs/buildmaster"));
        }
    }
}
