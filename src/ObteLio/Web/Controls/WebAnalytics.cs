/*
 * Writes analytics and remarketing snippets into the page. The snippets are read once from files
 * under the content path into static fields when the type initializes. Rendering writes nothing
 * when analytics output is off; otherwise it writes the analytics text and then one remarketing
 * snippet.
 */
using System.IO;
using ObteLio.Web.Pages;
using Privobex.Web;
using Privobex.Web.Controls.SimpleHtml;

namespace ObteLio.Web.Controls
{
    /// <summary>
    /// Adds analytics and remarketing code.
    /// </summary>
    public sealed class WebAnalytics : Div
    {
        /// <summary>
        /// Any read failure yields an HTML comment naming the path instead of an exception, so the
        /// static field initializers get text either way.
        /// </summary>
        private static string ReadContent(string path)
        {
            try
            {
                return File.ReadAllText(Path.Combine(ObteLioConfig.HtmlContentPath, path));
            }
            catch
            {
                return "<!-- ERROR - Could not find Google Analytics code at HTML content path: " + path + " -->";
            }
        }

        private static string analyticsText = ReadContent("analytics.txt");
        private static string remarketingText = ReadContent("remarketing.txt");
        private static string advancedRemarketingText = ReadContent("remarketing-advanced.txt");

        public override void WriteHtml(SlimHtmlTextWriter writer)
        {
            if (!ObteLioConfig.OutputAnalytics)
                return;

            writer.WriteLine(analyticsText);

            // The meta value is compared in lower case. A non-content handler or an absent meta
            // gives null and falls to the default snippet; "advanced" picks the advanced snippet
            // and "none" writes nothing.
            switch ((this.Context?.CurrentHandler as CanonicalContentPage)?.GetMetaContent("remarketing")?.ToLowerInvariant())
            {
                case "advanced":
                    writer.WriteLine(advancedRemarketingText);
                    break;
                case "none":
                    break;
                default:
                    writer.WriteLine(remarketingText);
                    break;
            }
        }
    }
}
