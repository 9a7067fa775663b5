/*
 * Tests the search page, and how metas in WebContent/search.htm choose the template, client
 * resources, sidebar, analytics and remarketing. WithSearchPage swaps that file's text on a site,
 * fetches one URL and writes the original text back in a finally block. Tests using it therefore
 * leave the shared site as they found it, and their assertions rely on the site reading the
 * replaced file on that request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace ObteLio.Tests
{
    [Collection("sites")]
    public class SearchTests
    {
        private readonly Sites sites;

        public SearchTests(Sites sites) => this.sites = sites;

        [Fact]
        public void SearchPageShowsTheResultsTagInTheContentTemplate()
        {
            var html = this.sites.Default.GetText("/search?q=deploy&refinement=a%22b");
            // A title with a quote in the refinement still gets the site-name suffix exactly once.
            // The quote is escaped as &quot; inside the results tag's attribute.
            Assert.Single(Regex.Matches(html, " \\| Privobex"));
            Assert.Contains("<title>Search | Privobex</title>", html);
            Assert.Contains("<gcse:searchresults-only defaultToRefinement=\"a&quot;b\"></gcse:searchresults-only>", html);
            Assert.Contains(".main-content.content-container > .inner-container > .sidebar { display: none; }", html);
            Assert.Contains("<header class=\"site-header\">", html);

            // Without a refinement the attribute is left off entirely, not written empty.
            Assert.Contains("<gcse:searchresults-only></gcse:searchresults-only>", this.sites.Default.GetText("/search?q=deploy"));
        }

        [Fact]
        public void PostedSearchFormRedirectsToTheSearchPage()
        {
            // The posted fields become the redirect's query string, with the space as + and the &
            // as %26.
            var response = this.sites.Default.Post("/search", new Dictionary<string, string> { ["q"] = "build & deploy", ["refinement"] = "docs" });
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            Assert.Equal("/search?q=build+%26+deploy&refinement=docs", response.Headers.Location.ToString());
        }

        [Fact]
        public void PageMetasPickTheTemplateResourcesAndSidebar()
        {
            var site = this.sites.Default;
            // Builds a search page that sets the template and three other metas, so the tests can
            // check which metas are used up and which are passed to the output.
            string page(string master, string body) => "<html><head><title>Search</title><meta name=\"MasterPageFile\" content=\"" + master + "\" />"
                + "<meta name=\"include-client-resources\" content=\"knockoutjs\" /><meta name=\"remarketing\" content=\"none\" /><meta name=\"description\" content=\"Find topics\" /></head>"
                + "<body>" + body + "</body></html>";

            // With the content template, a page containing a form gets the validation start-up
            // call. The AdditionalSideBarContent element moves into the sidebar div, which comes
            // before the content div.
            var html = this.WithSearchPage(page("~/Content.Master", "<p>Results</p><form action=\"/search\"><input name=\"q\" /></form><AdditionalSideBarContent><p>Extra links</p></AdditionalSideBarContent>"), "/search");
            Assert.Contains("AhValidation.InitializeForms();", html);
            Assert.Matches("(?s)<div class=\"sidebar\">.*<p>Extra links</p>.*</div>\\s*<div class=\"content\">\\s*<p>Results</p>", html);
            Assert.Contains("<script type=\"text/javascript\" src=\"/resources/PrivobexLibWeb/knockout.js\"></script>", html);
            Assert.Contains("<meta name=\"description\" content=\"Find topics\" />", html);
            // The template, resource and remarketing metas are only instructions and are removed
            // from the output. The description meta is kept.
            Assert.DoesNotContain("MasterPageFile", html);
            Assert.DoesNotContain("include-client-resources", html);
            Assert.DoesNotContain("name=\"remarketing\"", html);

            // The main template keeps the site header but has no sidebar and no validation
            // start-up.
            html = this.WithSearchPage(page("~/Main.Master", "<p>Results</p>"), "/search");
            Assert.Contains("<header class=\"site-header\">", html);
            Assert.DoesNotContain("class=\"sidebar\"", html);
            Assert.DoesNotContain("AhValidation.InitializeForms", html);

            // The blank template renders the body without the site header.
            html = this.WithSearchPage(page("~/Blank.Master", "<p>Results</p>"), "/search");
            Assert.Contains("<p>Results</p>", html);
            Assert.DoesNotContain("site-header", html);
        }

        [Fact]
        public void AnalyticsAndRemarketingFollowTheRemarketingMeta()
        {
            string page(string remarketing) => "<html><head><title>Search</title><meta name=\"remarketing\" content=\"" + remarketing + "\" /></head><body><p>Results</p></body></html>";
            // The analytics and remarketing snippets are found by these HTML comment prefixes.
            const string analytics = "<!-- analytics:", standard = "<!-- remarketing:", advanced = "<!-- remarketing-advanced:";

            var html = this.WithSearchPage(page("standard"), "/search", this.sites.Local);
            // The analytics comment must be present, and the standard remarketing comment must
            // come after it.
            Assert.True(html.IndexOf(analytics) > 0 && html.IndexOf(standard) > html.IndexOf(analytics));
            Assert.DoesNotContain(advanced, html);

            // The value is written capitalized here, and the advanced snippet replaces the
            // standard one rather than being added to it.
            html = this.WithSearchPage(page("Advanced"), "/search", this.sites.Local);
            Assert.Contains(advanced, html);
            Assert.DoesNotContain(standard, html);

            html = this.WithSearchPage(page("none"), "/search", this.sites.Local);
            Assert.Contains(analytics, html);
            // With "none", analytics stays but both remarketing comments are gone. The shared
            // prefix covers both.
            Assert.DoesNotContain("<!-- remarketing", html);

            // The Default site emits no analytics at all, whatever the page's metas say.
            Assert.DoesNotContain(analytics, this.sites.Default.GetText("/search?q=x"));
        }

        private string WithSearchPage(string content, string path, Site site = null)
        {
            site ??= this.sites.Default;
            var file = Path.Combine(site.App, "WebContent", "search.htm");
            // The original text is read before the file is overwritten, and the finally block
            // writes it back even if the request throws.
            var original = File.ReadAllText(file);
            File.WriteAllText(file, content);
            try
            {
                return site.GetText(path);
            }
            finally
            {
                File.WriteAllText(file, original);
            }
        }
    }
}
