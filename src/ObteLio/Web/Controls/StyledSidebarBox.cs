/*
 * Renders a sidebar box: an outer div with the control's client id and fixed classes, holding an
 * inner div with an encoded h2 header, a horizontal rule and a div around the base content. Both
 * render paths write this same structure, one through the slim writer and one through the standard
 * HtmlTextWriter.
 */
using System;
using System.Web;
using Privobex.Web;
using Privobex.Web.Controls.SimpleHtml;

namespace ObteLio.Web.Controls
{
    internal sealed class StyledSidebarBox : Div
    {
        public string HeaderText { get; set; }

        /// <summary>
        /// Obsolete with the error flag set, so any code that reads or sets Color fails to compile.
        /// </summary>
        [Obsolete("The property of Color is in deprecate.", true)]
        public string Color { get; set; }

        public override void WriteHtml(SlimHtmlTextWriter writer)
        {
            writer.WriteStartTag("div");
            writer.WriteAttribute("id", this.ClientID);
            writer.WriteAttribute("class", "sidebar-box generated");

            writer.WriteStartTag("div");
            writer.WriteStartTag("h2");
            writer.WriteEncodedText(this.HeaderText);
            writer.WriteEndTag();
            writer.WriteStartTag("hr");
            writer.WriteEndTag();

            writer.WriteStartTag("div");
            base.WriteHtml(writer);
            writer.WriteEndTag();

            writer.WriteEndTag();
            writer.WriteEndTag();
        }

        protected override void Render(System.Web.UI.HtmlTextWriter w)
        {
            w.Write("<div id=\"{0}\" class=\"sidebar-box generated\">", this.ClientID);
            w.Write("<div>");
            w.Write("<h2>{0}</h2>", HttpUtility.HtmlEncode(this.HeaderText));
            w.Write("<hr />");
            w.Write("<div>");
            base.Render(w);
            w.Write("</div>");
            w.Write("</div>");
            w.Write("</div>");
        }

    }
}
