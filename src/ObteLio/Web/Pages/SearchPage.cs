/*
 * Search page at /search, built from the search content file, with the results placeholder filled
 * from the refinement query-string value.
 */
using System.Web;
using ObteLio.Web.Controls;
using Privobex.Web.PageFree;

namespace ObteLio.Web.Pages
{
    [CanonicalUrl("/search")]
    internal sealed class SearchPage : CanonicalContentPage
    {
        public SearchPage()
            : base(new HtmlContentUrlPathInfo("/search").ContentPagePath)
        {
        }

        protected override void AddLiteralReplacements(XControlCreator xmlBodyCreator)
        {
            base.AddLiteralReplacements(xmlBodyCreator);

            var refinement = HttpUtility.HtmlEncode(this.Context.Request.QueryString["refinement"] ?? "");
            // The refinement is HTML-encoded before it goes into the attribute; an empty or absent
            // value gives the results tag with no default refinement.
            if (string.IsNullOrEmpty(refinement))
                xmlBodyCreator.AddLiteralReplacementRule("${GoogleCustomSearchTag}", "<gcse:searchresults-only></gcse:searchresults-only>");
            else
                xmlBodyCreator.AddLiteralReplacementRule("${GoogleCustomSearchTag}", $"<gcse:searchresults-only defaultToRefinement=\"{refinement}\"></gcse:searchresults-only>");
        }
    }
}
