/*
 * Renders a tab strip made of a ul of tab names, then a bodies div holding each TabContent's own
 * HTML, then an inline jQuery script that shows one body per clicked tab. Only TabContent children
 * take part, and other child controls are neither listed nor rendered. Tabs and bodies are paired
 * by position, so the nth li controls the nth direct div under bodies.
 */
using System.Linq;
using Privobex.Web.Controls.SimpleHtml;
using System.Web.UI;
using System;
using Privobex.Web.Controls;

namespace ObteLio.Web.Controls
{
    public class TabBlock : Div
    {
        public TabBlock(object content)
            : base(content)
        {
        }

        protected override void Render(HtmlTextWriter writer) => this.WriteHtml(new Privobex.Web.SlimHtmlTextWriter(writer.InnerWriter, writer.Indent));

        public override void WriteHtml(Privobex.Web.SlimHtmlTextWriter writer)
        {
            writer.WriteStartTag("div");
            writer.WriteAttribute("class", "tab-block");
            writer.WriteStartTag("ul");
            writer.WriteAttribute("class", "tabs");

            // OfType is lazy and is enumerated twice. Both passes see the same child order, which
            // keeps tab names aligned with their bodies.
            var tabContents = this.Controls.OfType<TabContent>();
            foreach(var t in tabContents)
            {
                writer.WriteStartTag("li");
                // Current only adds the current-tab class to the markup. On page load the script
                // clicks the first tab of each block, which moves current-tab to it and hides
                // every other body.
                if (t.Current)
                    writer.WriteAttribute("class", "current-tab");
                writer.WriteEncodedText(t.TabName);
                writer.WriteEndTag();//li
            }
            writer.WriteEndTag();//ul

            writer.WriteStartTag("div");
            writer.WriteAttribute("class", "bodies");
            foreach (var t in tabContents)
            {
                t.WriteHtml(writer);
            }
            writer.WriteEndTag();//bodies div
            writer.WriteEndTag();//tab-block div

            writer.WriteStartTag("script");
            writer.WriteAttribute("type", "text/javascript");
            // The script binds every .tab-block on the page. A click clears current-tab and hides
            // all bodies in that block, then marks the clicked li and shows the body with the same
            // index.
            writer.Write(@"
$(function () {
    $('.tab-block').each(function(_idx, _el){
       
       var $tabcontainers = $('.bodies > div', _el),
           $tabs = $('ul.tabs > li', _el);
       $tabs.each(function (idx, el) {
           $(el).click(function () {
               $tabs.removeClass('current-tab');
               $tabcontainers.hide();
       
               $($tabs.get(idx)).addClass('current-tab');
               $($tabcontainers.get(idx)).show();
           });
       }).first().click();
    }); 
});
            ".Trim());
            writer.WriteEndTag();
        }
    }
    public class TabContent : Div
    {
        public string TabName { get; set; }
        /// <summary>
        /// Only code in this assembly can set this, so external callers can read the flag but not
        /// choose the initial tab.
        /// </summary>
        public bool Current { get; internal set; }

        public TabContent(string tabName)
        {
            this.TabName = tabName;
        }
        public TabContent(string tabName, params object[] content)
            :base(content)
        {
            this.TabName = tabName;
        }
        public TabContent(string tabName, object content)
            :base(content)
        {
            this.TabName = tabName;
        }
    }

}
