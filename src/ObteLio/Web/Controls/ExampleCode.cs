/*
 * Renders a bold title, a parenthesized download link to Href, a line break, and a 12-row
 * full-width textarea holding the text of the file that Href maps to on the server. Render only
 * adapts the ASP.NET writer to the slim writer, so both rendering paths share WriteHtml.
 */
using System;
using System.IO;
using System.Web.UI;
using Privobex.Web.Controls.SimpleHtml;

namespace ObteLio.Web.Controls
{
    internal sealed class ExampleCode : Div
    {
        public string Href { get; set; }
        public string Title { get; set; }

        protected override void Render(HtmlTextWriter writer) => this.WriteHtml(new Privobex.Web.SlimHtmlTextWriter(writer.InnerWriter, writer.Indent));

        public override void WriteHtml(Privobex.Web.SlimHtmlTextWriter writer)
        {
            writer.WriteStartTag("b");
            writer.WriteEncodedText(this.Title);
            writer.WriteEndTag();

            writer.WriteEncodedText(" (");
            writer.WriteStartTag("a");
            writer.WriteAttribute("href", this.Href);
            writer.WriteEncodedText("download");
            writer.WriteEndTag();
            writer.WriteEncodedText(")");

            writer.WriteStartTag("br");
            writer.WriteEndTag();

            writer.WriteStartTag("textarea");
            writer.WriteAttribute("style", "width:100%;");
            writer.WriteAttribute("rows", "12");
            // Href serves as both the link target and, through MapPathSecure, the server file read
            // here. A missing file makes FileStream throw after the textarea start tag has already
            // been written.
            using (var fileStream = new FileStream(this.MapPathSecure(this.Href), FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var streamReader = new StreamReader(fileStream))
            {
                bool isFirstLine = true;
                for (string line = streamReader.ReadLine(); line != null; line = streamReader.ReadLine())
                {
                    // Newlines go only between lines, so a trailing newline is lost: "a\nb\n" is
                    // written as a, newline, b.
                    if (!isFirstLine) writer.WriteEncodedText(Environment.NewLine);
                    else isFirstLine = false;
                    writer.WriteEncodedText(line);
                }
            }
            writer.WriteEndTag();
        }
    }
}
