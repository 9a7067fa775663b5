// Stand-in for the maker's library (Privobex.Web.Controls.SimpleHtml): HTML elements that are
// System.Web controls and write their own markup.
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;

namespace Privobex.Web.Controls.SimpleHtml
{
    /// <summary>
    /// Content may be text (encoded), controls, or sequences of them.
    /// </summary>
    public class Element : Control, ISimpleControl
    {
        private readonly string tagName;
        private readonly Dictionary<string, string> attributes = new Dictionary<string, string>();

        public Element(string tagName, params object[] content)
        {
            this.tagName = tagName;
            this.AddContent(content);
        }

        public new SimpleControlCollection Controls { get; } = new SimpleControlCollection();
        public string Class { get => this.GetAttribute("class"); set => this.SetAttribute("class", value); }
        public string Style { get => this.GetAttribute("style"); set => this.SetAttribute("style", value); }
        public string InnerHtml { get; set; }
        public string InnerText { get; set; }

        private protected string GetAttribute(string name) => this.attributes.TryGetValue(name, out var value) ? value : null;
        private protected void SetAttribute(string name, string value) => this.attributes[name] = value;

        private void AddContent(object content)
        {
            switch (content)
            {
                case null:
                    break;
                case string text:
                    this.Controls.Add(text);
                    break;
                case ISimpleControl control:
                    this.Controls.Add(control);
                    break;
                case IEnumerable items:
                    foreach (var item in items)
                        this.AddContent(item);
                    break;
                default:
                    this.Controls.Add(content.ToString());
                    break;
            }
        }

        public virtual void WriteHtml(SlimHtmlTextWriter writer)
        {
            writer.WriteStartTag(this.tagName);
            if (!string.IsNullOrEmpty(this.ID))
                writer.WriteAttribute("id", this.ClientID);
            foreach (var attribute in this.attributes)
            {
                if (attribute.Value != null)
                    writer.WriteAttribute(attribute.Key, attribute.Value);
            }

            if (this.InnerHtml != null)
                writer.Write(this.InnerHtml);
            else if (this.InnerText != null)
                writer.WriteEncodedText(this.InnerText);

            this.Controls.WriteHtml(writer);
            writer.WriteEndTag();
        }
    }

    public class Div : Element
    {
        public Div(params object[] content) : base("div", content) { }
    }

    public class Ul : Element
    {
        public Ul(params object[] content) : base("ul", content) { }
    }

    public class Li : Element
    {
        public Li(params object[] content) : base("li", content) { }
    }

    public class H3 : Element
    {
        public H3(params object[] content) : base("h3", content) { }
    }

    public class Select : Element
    {
        public Select(params object[] content) : base("select", content) { }
    }

    public class A : Element
    {
        public A(params object[] content) : base("a", content) { }

        public string Href { get => this.GetAttribute("href"); set => this.SetAttribute("href", value); }
    }

    public class Option : Element
    {
        public Option(string text, string value, bool selected)
            : base("option", text)
        {
            this.SetAttribute("value", value);
            if (selected)
                this.SetAttribute("selected", "selected");
        }
    }
}
