/*
 * Checks that, on the Local site, a request for a .css file is answered by compiling the .less
 * file beside it, both under the app's styles folder and under WebContent/theme. An edited .less
 * file must show on the next request. On the Default site the same request is 404, and no .css
 * file is written to disk.
 */
using System.IO;
using System.Net;
using Xunit;

namespace ObteLio.Tests
{
    [Collection("sites")]
    public class LessTests
    {
        private readonly Sites sites;

        public LessTests(Sites sites) => this.sites = sites;

        [Fact]
        public void LessBesideARequestedCssIsCompiledOnEachRequestInLocalDevelopmentOnly()
        {
            var site = this.sites.Local;
            site.Write(Path.Combine(site.App, "styles", "site.less"), "@main: #123456;\nbody { color: @main; }");
            // Multiplying by 2 checks that the arithmetic is evaluated: 10px * 2 gives the 20px
            // asserted below.
            site.Write(Path.Combine(site.App, "WebContent", "theme", "docs.less"), "@width: 10px;\n.menu { width: @width * 2; }");

            var response = site.Get("/styles/site.css");
            Assert.Equal("text/css", response.Content.Headers.ContentType.MediaType);
            Assert.Contains("color: #123456;", response.Content.ReadAsStringAsync().Result);
            Assert.Contains("width: 20px;", site.GetText("/theme/docs.css"));

            // Only the multiplier changes, so getting 30px shows the file was compiled again
            // rather than served from a cache.
            site.Write(Path.Combine(site.App, "WebContent", "theme", "docs.less"), "@width: 10px;\n.menu { width: @width * 3; }");
            Assert.Contains("width: 30px;", site.GetText("/theme/docs.css"));

            site = this.sites.Default;
            site.Write(Path.Combine(site.App, "styles", "site.less"), "body { color: red; }");
            Assert.Equal(HttpStatusCode.NotFound, site.Get("/styles/site.css").StatusCode);
            Assert.False(File.Exists(Path.Combine(site.App, "styles", "site.css")));
        }
    }
}
