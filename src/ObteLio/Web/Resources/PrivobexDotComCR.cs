/*
 * Declares the site's script and stylesheet resources, each with the resources it depends on.
 * Every property is expression-bodied, so each read builds a new resource object. The fancybox
 * script uses a subclass that also writes an inline startup script.
 */
using Privobex.Web.ClientResources;

namespace ObteLio.Web.Resources
{
    internal static class PrivobexDotComCR
    {
        public static JavascriptResource jquery_cycle_js => new JavascriptResource("/Resources/Scripts/jQuery/jquery.cycle.all.min.js", PrivobexLibCR.jquery);
        public static JavascriptResource privobex_form_list_extra => new JavascriptResource("/Resources/Scripts/jQuery/privobex_form_list_extra.js", PrivobexLibCR.jquery);
        public static JavascriptResource easing13 => new JavascriptResource("/Resources/Scripts/jQuery/fancybox/jquery.easing-1.3.pack.js", PrivobexLibCR.jquery);
        private static StylesheetResource fancybox131_css => new StylesheetResource("/Resources/Scripts/jQuery/fancybox/jquery.fancybox-1.3.1.css");
        /// <summary>
        /// Depends on jQuery and on the fancybox stylesheet, which is private and reachable only
        /// through this dependency.
        /// </summary>
        public static ClientResource fancybox131 => new FancyboxJavascriptResource("/Resources/Scripts/jQuery/fancybox/jquery.fancybox-1.3.1.pack.js", PrivobexLibCR.jquery, fancybox131_css);

        private sealed class FancyboxJavascriptResource : JavascriptResource
        {
            public FancyboxJavascriptResource(string relativePath, params ClientResource[] dependencies) 
                : base(relativePath, dependencies)
            {
            }

            protected override void WriteHtml(Privobex.Web.SlimHtmlTextWriter writer, ClientResourceManager resourceManager)
            {
                base.WriteHtml(writer, resourceManager);
                // Written right after the library's own tag. On document ready it attaches
                // fancybox to every anchor with the thumbnailImage class.
                writer.Write("<script type=\"text/javascript\">$(function(){ $('a.thumbnailImage').fancybox(); });</script>");
            }
        }

        public static ClientResource privobex_sdk_css => new StylesheetResource("/Resources/Styles/sdk.css");

        /// <summary>
        /// Depends on jQuery and on the private mdd_styles.css stylesheet, which can only be
        /// included through this resource.
        /// </summary>
        public static ClientResource markdown_deep => new JavascriptResource("/Resources/Scripts/markdown/MarkdownDeepLib.min.js", PrivobexLibCR.jquery, markdown_deep_css);
        public static ClientResource commonmark => new JavascriptResource("/Resources/Scripts/markdown/commonmark.js");
        private static StylesheetResource markdown_deep_css => new StylesheetResource("/Resources/Styles/markdown/mdd_styles.css");

        public static class highlight
        {
            public static ClientResource vs_css => new StylesheetResource("/resources/scripts/highlight/vs.css");
            /// <summary>
            /// Depends on the vs.css stylesheet, so that theme comes with the highlighter.
            /// </summary>
            public static ClientResource highlight_js => new JavascriptResource("/resources/scripts/highlight/highlight.min.js", vs_css);
        }
    }
}
