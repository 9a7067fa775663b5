// Stand-in for the maker's library (Privobex.Web.Controls): controls that write their own HTML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.WebControls;
using Privobex.Web.ClientResources;

namespace Privobex.Web.Controls
{
    public interface ISimpleControl
    {
        void WriteHtml(SlimHtmlTextWriter writer);
    }

    public sealed class SimpleControlCollection : IEnumerable<ISimpleControl>
    {
        private readonly List<ISimpleControl> controls = new List<ISimpleControl>();

        public void Add(params ISimpleControl[] controls)
        {
            foreach (var control in controls)
            {
                if (control != null)
                    this.controls.Add(control);
            }
        }
        public void Add(string text) => this.Add(new LiteralHtml(text, true));
        public void AddLiteral(string html) => this.Add(new LiteralHtml(html));

        internal void WriteHtml(SlimHtmlTextWriter writer)
        {
            foreach (var control in this.controls)
                control.WriteHtml(writer);
        }

        public IEnumerator<ISimpleControl> GetEnumerator() => this.controls.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }

    /// <summary>
    /// Writes only its child controls.
    /// </summary>
    public sealed class SimpleVirtualCompositeControl : ISimpleControl
    {
        public SimpleVirtualCompositeControl()
        {
        }
        /// <summary>
        /// Stands for the children of a control that has them: what is added here goes inside it.
        /// </summary>
        public SimpleVirtualCompositeControl(ISimpleControl control)
        {
            if (control is SimpleHtml.Element element)
                this.Controls = element.Controls;
            else if (control is SimpleVirtualCompositeControl composite)
                this.Controls = composite.Controls;
            else
                this.Controls.Add(control);
        }
        public SimpleVirtualCompositeControl(IEnumerable<ISimpleControl> controls)
        {
            foreach (var control in controls)
                this.Controls.Add(control);
        }

        public SimpleControlCollection Controls { get; } = new SimpleControlCollection();

        public void WriteHtml(SlimHtmlTextWriter writer) => this.Controls.WriteHtml(writer);
    }

    public sealed class LiteralHtml : ISimpleControl
    {
        private readonly string html;

        /// <param name="encode">Whether the text is written HTML-encoded.</param>
        public LiteralHtml(string html, bool encode = false)
        {
            this.html = encode ? HttpUtility.HtmlEncode(html) : html;
        }

        public void WriteHtml(SlimHtmlTextWriter writer) => writer.Write(this.html);
    }

    /// <summary>
    /// A script whose body runs on jQuery's document ready; the page that creates it includes jQuery.
    /// </summary>
    public sealed class RenderJQueryDocReadyDelegator : ISimpleControl
    {
        private readonly Action<SlimHtmlTextWriter> render;

        public RenderJQueryDocReadyDelegator(Action<SlimHtmlTextWriter> render)
        {
            this.render = render;
            (HttpContext.Current?.CurrentHandler as IClientResourceHost)?.IncludeClientResource(PrivobexLibCR.jquery);
        }

        public void WriteHtml(SlimHtmlTextWriter writer)
        {
            writer.WriteStartTag("script");
            writer.WriteAttribute("type", "text/javascript");
            writer.Write("$(function(){");
            this.render(writer);
            writer.Write("});");
            writer.WriteEndTag();
        }
    }

    public class ValidatingTextBox : TextBox
    {
        private static readonly Dictionary<Type, Delegate> validatorDefaults = new Dictionary<Type, Delegate>();

        /// <summary>
        /// Sets what every validator of that type that a text box creates starts with.
        /// </summary>
        public static void SetValidatorDefaultProperties<TValidator>(Action<TValidator> setDefaults) where TValidator : BaseValidator
        {
            lock (validatorDefaults)
                validatorDefaults[typeof(TValidator)] = setDefaults;
        }
    }
}
