// Stand-in for HtmlToOpenXml's HTML reading: a lenient parser into a tree of elements and text.
// Void elements have no children; an open p, li, td/th or tr is closed by the next one of its
// kind (or by the end of its parent); stray end tags are ignored. Entities are decoded.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace NotesFor.HtmlToOpenXml
{
    internal class HtmlNode
    {
        /// <summary>Lower-case tag name; null for a text node.</summary>
        public string Name;
        public string Text;
        public readonly Dictionary<string, string> Attributes = new Dictionary<string, string>();
        public readonly List<HtmlNode> Children = new List<HtmlNode>();
        public HtmlNode Parent;

        public string Attr(string name)
        {
            string value;
            return Attributes.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>A property of the style attribute, lower-case, e.g. Style("text-align").</summary>
        public string Style(string property)
        {
            var style = Attr("style");
            if (style == null)
                return null;
            var match = Regex.Match(style, @"(?:^|;)\s*" + Regex.Escape(property) + @"\s*:\s*([^;]+)", RegexOptions.IgnoreCase);
            return match.Success ? match.Groups[1].Value.Trim().ToLowerInvariant() : null;
        }
    }

    internal static class HtmlTree
    {
        private static readonly HashSet<string> Void = new HashSet<string> { "br", "img", "hr", "meta", "link", "input", "col", "area", "base", "wbr" };

        private static readonly Regex Token = new Regex(
            @"<!--.*?-->|<!\[CDATA\[.*?\]\]>|<![^>]*>|<\?[^>]*>|<(/?)([A-Za-z][A-Za-z0-9:]*)((?:[^>""']|""[^""]*""|'[^']*')*?)(/?)>|[^<]+|<",
            RegexOptions.Singleline);

        private static readonly Regex Attribute = new Regex(
            @"([^\s=/]+)(?:\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+)))?", RegexOptions.Singleline);

        public static HtmlNode Parse(string html)
        {
            var root = new HtmlNode { Name = "#root" };
            var current = root;
            foreach (Match m in Token.Matches(html))
            {
                if (m.Value.StartsWith("<!") || m.Value.StartsWith("<?"))
                    continue;
                if (!m.Groups[2].Success)
                {
                    current.Children.Add(new HtmlNode { Text = WebUtility.HtmlDecode(m.Value), Parent = current });
                    continue;
                }
                var name = m.Groups[2].Value.ToLowerInvariant();
                if (m.Groups[1].Value == "/")
                {
                    var open = current;
                    while (open != root && open.Name != name)
                        open = open.Parent;
                    if (open != root)
                        current = open.Parent;
                    continue;
                }
                current = CloseImplied(current, name);
                var node = new HtmlNode { Name = name, Parent = current };
                foreach (Match a in Attribute.Matches(m.Groups[3].Value))
                {
                    var value = a.Groups[2].Success ? a.Groups[2].Value : a.Groups[3].Success ? a.Groups[3].Value : a.Groups[4].Value;
                    node.Attributes[a.Groups[1].Value.ToLowerInvariant()] = WebUtility.HtmlDecode(value);
                }
                current.Children.Add(node);
                if (!Void.Contains(name) && m.Groups[4].Value != "/")
                    current = node;
            }
            return root;
        }

        /// <summary>The element a new tag goes into, after closing what the tag ends implicitly.</summary>
        private static HtmlNode CloseImplied(HtmlNode current, string name)
        {
            string[] closes;
            string[] stops;
            switch (name)
            {
                case "p": case "div": case "table": case "ol": case "ul": case "h1": case "h2": case "h3": case "h4": case "h5": case "h6":
                    return current.Name == "p" ? current.Parent : current;
                case "li":
                    closes = new[] { "li" }; stops = new[] { "ol", "ul", "table" }; break;
                case "td": case "th":
                    closes = new[] { "td", "th" }; stops = new[] { "tr", "table" }; break;
                case "tr":
                    closes = new[] { "tr" }; stops = new[] { "table" }; break;
                default:
                    return current;
            }
            for (var open = current; open != null && open.Name != "#root"; open = open.Parent)
            {
                if (stops.Contains(open.Name))
                    break;
                if (closes.Contains(open.Name))
                    return open.Parent;
            }
            return current;
        }
    }
}
