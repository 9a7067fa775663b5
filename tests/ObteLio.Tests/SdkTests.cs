/*
 * Tests the SDK reference pages against a small SDK tree that the constructor writes into the
 * Default site's Sdk folder. There are two products, each with versions 1.0 and 2.0, and only 2.0
 * has a method page. Links to raw .htm files are expected to become readable paths built from the
 * names in index.xml. Each page gets a version selector listing only the versions that contain
 * that entry. xUnit builds the class once per test, so WriteVersion skips any version folder that
 * already exists and the tree is written once per shared site.
 */
using System.IO;
using System.IO.Compression;
using System.Net;
using Xunit;

namespace ObteLio.Tests
{
    [Collection("sites")]
    public class SdkTests
    {
        private readonly Site site;

        public SdkTests(Sites sites)
        {
            this.site = sites.Default;
            foreach (var product in new[] { "BuildMaster", "PrivobexSDK" })
            {
                // Only version 2.0 gets the method, so the selectors can be checked for entries
                // that exist in one version only.
                foreach (var version in new[] { "1.0", "2.0" })
                    this.WriteVersion(product, version, version == "2.0");
            }
        }

        /// <summary>
        /// A version of an SDK's reference: one namespace with a generic type, and in the newer
        /// version a method with parameters.
        /// </summary>
        private void WriteVersion(string product, string version, bool withMethod)
        {
            var dir = Path.Combine(this.site.Sdk, product, version);
            if (Directory.Exists(dir))
                return;

            // Wraps a body in a minimal HTML page with a title.
            string page(string body) => $"<html><head><title>Page</title></head><body>{body}</body></html>";
            var method = withMethod ? "<Method Name=\"Run(String name, Int32 count)\" Url=\"M_Run.htm\" />" : "";
            // The type name is the escaped form of Runner<T>, which the readable paths show as
            // Runner(T). The method name includes parameter names, and the paths keep only the
            // types: Run(String,Int32).
            this.site.Write(Path.Combine(dir, "index.xml"), $"<Index><Namespace Name=\"Acme.Tools\" Url=\"N_Acme_Tools.htm\"><Type Name=\"Runner&lt;T&gt;\" Url=\"T_Runner_1.htm\">{method}</Type></Namespace></Index>");
            this.site.Write(Path.Combine(dir, "index.html"), page($"<p>Index {version}</p><a href=\"N_Acme_Tools.htm\">ns</a><a href=\"T_Runner_1.htm\">type</a>" + (withMethod ? "<a href=\"M_Run.htm\">run</a>" : "")));
            // Besides the type link, the namespace page has an anchor with no href and an absolute
            // outside link. Both must pass through unchanged.
            this.site.Write(Path.Combine(dir, "N_Acme_Tools.htm"), page($"<p>Namespace {version}</p><a href=\"T_Runner_1.htm\">type</a><a name=\"top\"></a><a href=\"https://example.com/acme\">outside</a>"));
            this.site.Write(Path.Combine(dir, "T_Runner_1.htm"), page($"<p>Type {version}</p>"));
            if (withMethod)
                this.site.Write(Path.Combine(dir, "M_Run.htm"), page($"<p>Run {version}</p>"));
        }

        /// <summary>
        /// The URL segment is lower case while the product folders are mixed case. The two rows
        /// expect different display names: one adds an SDK suffix and one does not.
        /// </summary>
        [Theory]
        [InlineData("/sdk/buildmaster", "BuildMaster Documentation", "BuildMaster SDK")]
        [InlineData("/sdk/privobexsdk", "PrivobexSDK Documentation", "PrivobexSDK")]
        public void SdkHomeShowsTheNewestIndexWithVersionsAndFriendlyLinks(string path, string title, string name)
        {
            var html = this.site.GetText(path);
            Assert.Contains($"<title>{title}</title>", html);
            Assert.Contains($"<div class=\"content\">{name} Reference</div>", html);
            Assert.Contains("<link rel=\"stylesheet\" type=\"text/css\" href=\"/Resources/Styles/sdk.css\" />", html);
            // Only the part before </head> is searched, so the jQuery script must be in the head.
            Assert.Contains("<script type=\"text/javascript\" src=\"/resources/PrivobexLib/jquery.min.js\"></script>", html.Substring(0, html.IndexOf("</head>")));
            // Versions are listed newest first, and the newest is selected when the URL has no
            // version.
            Assert.Contains("<select id=\"SdkVersion\"><option value=\"2.0\" selected=\"selected\">2.0</option><option value=\"1.0\">1.0</option></select>", html);
            // The selector script builds the target URL from the page path plus the chosen
            // version.
            Assert.Contains($"var u='{path}'+v+'';", html);
            Assert.Contains($"<ul class=\"sdk-breadcrumb\"><li><a href=\"{path}/\">{name}</a></li></ul>", html);
            // The comma in Run(String,Int32) is written as %2c in hrefs. Paths for the newest
            // version carry no version segment.
            Assert.Contains($"<p>Index 2.0</p><a href=\"{path}/Acme.Tools\">ns</a><a href=\"{path}/Acme.Tools/Runner(T)\">type</a><a href=\"{path}/Acme.Tools/Runner(T)/Run(String%2cInt32)\">run</a>", html);
            Assert.Contains(".sdk-title-banner", this.site.GetText("/Resources/Styles/sdk.css"));
        }

        [Fact]
        public void EntryPagesShowTheirFileAndOnlyTheVersionsThatHaveThem()
        {
            // Only 2.0 has the method page, so the selector offers 2.0 alone. The breadcrumb shows
            // the decoded comma.
            var html = this.site.GetText("/sdk/buildmaster/Acme.Tools/Runner(T)/Run(String%2cInt32)");
            Assert.Contains("<div class=\"doc-container\"><p>Run 2.0</p></div>", html);
            Assert.Contains("<select id=\"SdkVersion\"><option value=\"2.0\" selected=\"selected\">2.0</option></select>", html);
            Assert.Contains("<li><a href=\"/sdk/buildmaster/Acme.Tools/Runner(T)/Run(String,Int32)\">Run(String,Int32)</a></li>", html);

            html = this.site.GetText("/sdk/buildmaster/Acme.Tools/Runner(T)");
            Assert.Contains("<p>Type 2.0</p>", html);
            // The type exists in both versions, so 1.0 is also offered.
            Assert.Contains("<option value=\"1.0\">1.0</option>", html);
        }

        [Fact]
        public void OlderVersionPagesKeepTheirVersionInLinks()
        {
            // With a version segment in the URL, rewritten links keep /1.0/. The anchor with no
            // href and the outside link stay as written.
            var html = this.site.GetText("/sdk/buildmaster/1.0/Acme.Tools");
            Assert.Contains("<p>Namespace 1.0</p><a href=\"/sdk/buildmaster/1.0/Acme.Tools/Runner(T)\">type</a><a name=\"top\"></a><a href=\"https://example.com/acme\">outside</a>", html);
            Assert.Contains("<option value=\"1.0\" selected=\"selected\">1.0</option>", html);
            Assert.Contains("<li><a href=\"/sdk/buildmaster/1.0/\">BuildMaster SDK</a></li>", html);
        }

        [Fact]
        public void PagesAreReadFromTheUpackFirst()
        {
            // The package is a zip named after the product and version, placed in the version
            // folder, with pages under package/.
            var upack = Path.Combine(this.site.Sdk, "PrivobexSDK", "1.0", "PrivobexSDK-1.0.upack");
            using (var zip = ZipFile.Open(upack, ZipArchiveMode.Create))
            {
                using (var writer = new StreamWriter(zip.CreateEntry("package/N_Acme_Tools.htm").Open()))
                    writer.Write("<html><body><p>Packaged namespace</p></body></html>");
            }

            try
            {
                // The packaged namespace page wins over the loose file of the same name. The type
                // page is not in the package, so it still comes from the folder.
                Assert.Contains("<p>Packaged namespace</p>", this.site.GetText("/sdk/privobexsdk/1.0/Acme.Tools"));
                Assert.Contains("<p>Type 1.0</p>", this.site.GetText("/sdk/privobexsdk/1.0/Acme.Tools/Runner(T)"));
            }
            finally
            {
                // Deleting in finally restores the loose files for other tests that share the
                // site.
                File.Delete(upack);
            }
        }

        [Fact]
        public void UnknownEntriesRedirectToTheSdkHome()
        {
            // An entry missing from index.xml redirects to the product's SDK home, with no
            // trailing slash.
            var response = this.site.Get("/sdk/buildmaster/Acme.Tools/Missing");
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            Assert.Equal("/sdk/buildmaster", response.Headers.Location.ToString());
        }
    }
}
