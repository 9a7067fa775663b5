/*
 * Builds a site search box by wrapping a text box and a post-back button in a container div, which
 * is added to this control when it is constructed. On click, the handler first checks the posted
 * form field q. If q is present, it redirects to the search page with q and refinement, both
 * URL-encoded. Otherwise, if the text box holds text, it redirects with that text as q.
 */
using System.Web;
using Privobex.Web;
using Privobex.Web.Controls;
using Privobex.Web.Controls.ButtonLinks;
using Privobex.Web.Controls.SimpleHtml;

namespace ObteLio.Web.Controls
{
    internal sealed class GoogleCustomSearchBox : Div
    {
        public GoogleCustomSearchBox()
        {
            var txtSearch = new ValidatingTextBox
            {
                Required = false,
                DefaultText = "Search privobex.com website...",
                CssClass = "text-box"
            };

            var btnSearch = new PostBackButtonLink
            {
                InnerText = "Search Site",
                Class = "search-button black-gradient"
            };
            // The posted q takes precedence over the text box, and a missing refinement is sent as
            // an empty value. For example, q of "a b" with no refinement yields q=a+b&refinement=.
            btnSearch.Click += (s, e) =>
            {
                var searchQuery = this.Context.Request.Form["q"];
                if (!string.IsNullOrEmpty(searchQuery))
                {
                    var refinementContext = this.Context.Request.Form["refinement"];
                    HttpContextThatWorksOnLinux.Current.Response.Redirect(
                        string.Format("/search?q={0}&refinement={1}",
                        HttpUtility.UrlEncode(searchQuery),
                        HttpUtility.UrlEncode(refinementContext ?? "")
                    ));
                }

                if (!string.IsNullOrEmpty(txtSearch.Text))
                    HttpContextThatWorksOnLinux.Current.Response.Redirect("/search?q=" + HttpUtility.UrlEncode(txtSearch.Text));
            };

            this.Controls.Add(
                new Div
                {
                    Class = "site-search-container",
                    Controls =
                    {
                        txtSearch,
                        btnSearch
                    }
                }
            );
        }
    }
}
