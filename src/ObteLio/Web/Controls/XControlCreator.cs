/*
 * Turns an XML fragment into a tree of simple controls. Elements matched by registered XPath rules
 * become controls built by a delegate, and all other markup is serialized back to text as
 * LiteralHtml chunks. Rules must be added before CreateSimpleControl, because each rule resolves
 * its XPath once and stores the matched element instances. One StringBuilder collects the
 * serialized text and is flushed into a literal and cleared at each matched element, so literals
 * and created controls keep document order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Privobex.Web.Controls;

namespace ObteLio.Web.Controls
{
    internal class XControlCreator
    {
        /// <summary>
        /// Keyed by element instance. If two rules select the same element, Dictionary.Add throws.
        /// </summary>
        private Dictionary<XElement, ParserDelegate> parserDelegates = new Dictionary<XElement, ParserDelegate>();
        private Dictionary<string, Func<string, string>> literalReplacements = new Dictionary<string, Func<string, string>>();

        public XControlCreator(XNode xnode)
        {
            if (xnode == null)
                throw new ArgumentNullException(nameof(xnode));

            this.XNode = xnode;
        }

        public string StartingPath { get; set; }
        public XNode XNode { get; }

        public void AddCreationRule(string xpath, Func<XElement, ISimpleControl> del)
        {
            this.AddCreationRule(xpath, del, false);
        }

        public void AddCreationRule(string xpath, Func<XElement, ISimpleControl> del, bool parseChildren)
        {
            foreach (var e in this.XNode.XPathSelectElements(xpath))
                this.parserDelegates.Add(e, new ParserDelegate { Func = del, ParseChildren = parseChildren });

        }
        public void AddLiteralReplacementRule(string search, Func<string, string> getReplacement)
        {
            // A later rule for the same search text replaces the earlier one.
            this.literalReplacements[search] = getReplacement;
        }
        public void AddLiteralReplacementRule(string search, string replace)
        {
            this.AddLiteralReplacementRule(search, s => replace);
        }

        public ISimpleControl CreateSimpleControl()
        {
            // Without StartingPath the node itself must be an XElement. With a path that matches
            // nothing, the result is null and the Nodes call throws. Only the start element's
            // children are emitted, not the element itself.
            var xelement = string.IsNullOrEmpty(this.StartingPath) ? (XElement)this.XNode : (XElement)this.XNode.XPathSelectElement(this.StartingPath);

            var c = new SimpleVirtualCompositeControl();
            var sb = new StringBuilder();

            this.WriteElementXml(xelement.Nodes(), new XmlTextWriter(new StringWriter(sb)), sb, c);
            this.AddLiteralContent(c.Controls, sb);

            return c;
        }

        private void AddLiteralContent(SimpleControlCollection toControl, StringBuilder sb)
        {
            foreach (var alrk in this.literalReplacements.Keys)
                sb.Replace(alrk, this.literalReplacements[alrk](alrk));

            toControl.Add(new LiteralHtml(sb.ToString()));
        }

        private void WriteElementXml(IEnumerable<XNode> nodes, XmlTextWriter xmlWriter, StringBuilder sb, SimpleVirtualCompositeControl container)
        {
            foreach (XNode n in nodes)
            {
                if (!(n is XElement e))
                {
                    n.WriteTo(xmlWriter);
                    continue;
                }

                if (this.parserDelegates.ContainsKey(e))
                {
                    // Writing whitespace forces the writer to close any pending parent start tag,
                    // so its '>' reaches sb before the flush. For <div><x/></div> with x matched,
                    // this yields the literal "<div> ", then x's control, then "</div>" as the
                    // final literal.
                    xmlWriter.WriteWhitespace(" ");
                    this.AddLiteralContent(container.Controls, sb);
                    sb.Clear();

                    var x = this.parserDelegates[e];
                    // A null control drops the element and all its children. Without
                    // ParseChildren, the children are left entirely to the delegate.
                    var ctl = x.Func(e);
                    if (ctl != null)
                    {
                        container.Controls.Add(ctl);
                        if (x.ParseChildren)
                        {
                            // Nested literals and controls are collected through a container built
                            // on ctl rather than the outer container.
                            var inner = new SimpleVirtualCompositeControl(ctl);
                            this.WriteElementXml(e.Nodes(), xmlWriter, sb, inner);

                            // Avoid missing white space after this tag
                            xmlWriter.WriteWhitespace(" ");
                            this.AddLiteralContent(inner.Controls, sb);
                            sb.Clear();
                        }
                    }
                }
                else
                {

                    xmlWriter.WriteStartElement(e.GetPrefixOfNamespace(e.Name.Namespace), e.Name.LocalName, e.Name.Namespace.ToString());
                    if (e.HasAttributes)
                    {
                        var attlist = e.Attributes().ToList();
                        for (int x = 0; x < attlist.Count; x++)
                            xmlWriter.WriteAttributeString(e.GetPrefixOfNamespace(attlist[x].Name.Namespace), attlist[x].Name.LocalName, attlist[x].Name.NamespaceName, attlist[x].Value);
                    }
                    // IsEmpty separates <a/> from <a></a>, so the self-closing form is kept in the
                    // output.
                    if (!e.IsEmpty)
                    {
                        this.WriteElementXml(e.Nodes(), xmlWriter, sb, container);
                        xmlWriter.WriteFullEndElement();
                    }
                    else
                    {
                        xmlWriter.WriteEndElement();
                    }
                }
            }
        }

        /// <summary>
        /// Pairs a rule's factory with its flag for whether matched elements' children are parsed
        /// further.
        /// </summary>
        private struct ParserDelegate
        {
            public Func<XElement, ISimpleControl> Func;
            public bool ParseChildren;
        }
    }
}
