// Stand-in for the agsXMPP client: an XML element of an XMPP stream (tag, attributes, text, children).
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;

namespace agsXMPP.Xml.Dom
{
    public class Element
    {
        private readonly Dictionary<string, string> _attributes = new Dictionary<string, string>();
        private readonly List<Element> _children = new List<Element>();

        public Element()
        {
        }

        public Element(string tagName)
        {
            TagName = tagName;
        }

        public Element(string tagName, string value) : this(tagName)
        {
            Value = value;
        }

        public string TagName { get; set; }
        public string Value { get; set; }

        public bool HasChildElements
        {
            get { return _children.Count > 0; }
        }

        public Element FirstChild
        {
            get { return _children.FirstOrDefault(); }
        }

        public void AddChild(Element child)
        {
            _children.Add(child);
        }

        public string GetAttribute(string name)
        {
            string value;
            return _attributes.TryGetValue(name, out value) ? value : null;
        }

        public void SetAttribute(string name, string value)
        {
            if (value == null)
                _attributes.Remove(name);
            else
                _attributes[name] = value;
        }

        /// <summary>The text of the first child with this tag, or null.</summary>
        public string GetTag(string tagName)
        {
            var child = _children.FirstOrDefault(c => c.TagName == tagName);
            return child == null ? null : child.Value;
        }

        /// <summary>Sets the text of the first child with this tag, adding it when missing.</summary>
        public void SetTag(string tagName, string value)
        {
            var child = _children.FirstOrDefault(c => c.TagName == tagName);
            if (child == null)
                AddChild(new Element(tagName, value));
            else
                child.Value = value;
        }

        public override string ToString()
        {
            var xml = new StringBuilder("<").Append(TagName);
            foreach (var attribute in _attributes)
                xml.Append(' ').Append(attribute.Key).Append("=\"").Append(SecurityElement.Escape(attribute.Value)).Append('"');
            if (Value == null && _children.Count == 0)
                return xml.Append("/>").ToString();
            xml.Append('>').Append(SecurityElement.Escape(Value ?? ""));
            foreach (var child in _children)
                xml.Append(child);
            return xml.Append("</").Append(TagName).Append('>').ToString();
        }
    }
}
