// Stand-in for NetOffice.WordApi's Find, Replacement and the formatting objects a find or a span
// carries (Font, ParagraphFormat, ListFormat, Shading). Find searches the document's text story with
// Word's rules: its special codes (^p, ^l, ^t, ^&), its wildcard syntax, a found text selected or
// taken as the new span, and wdReplaceOne/wdReplaceAll. The stand-in holds no character formatting,
// so a search for formatted text finds nothing.
using System;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using NetOffice.WordApi.Enums;

namespace NetOffice.WordApi
{
    public class Find : COMObject
    {
        private readonly Span _owner;
        private int _foundStart = -1, _foundEnd = -1;

        internal Find(Span owner)
        {
            _owner = owner;
            Replacement = new Replacement();
            Font = new Font();
            Forward = true;
            Wrap = WdFindWrap.wdFindStop;
        }

        public string Text { get; set; }
        public Replacement Replacement { get; private set; }
        public Font Font { get; private set; }
        public bool Forward { get; set; }
        public WdFindWrap Wrap { get; set; }
        public bool Format { get; set; }
        public bool MatchCase { get; set; }
        public bool MatchWholeWord { get; set; }
        public bool MatchWildcards { get; set; }
        public bool MatchSoundsLike { get; set; }
        public bool MatchAllWordForms { get; set; }
        public bool MatchByte { get; set; }
        public bool Found { get; private set; }

        public void ClearFormatting()
        {
            Font = new Font();
        }

        public bool Execute(object findText = null, object matchCase = null, object matchWholeWord = null, object matchWildcards = null,
            object matchSoundsLike = null, object matchAllWordForms = null, object forward = null, object wrap = null, object format = null,
            object replaceWith = null, object replace = null, object matchKashida = null, object matchDiacritics = null,
            object matchAlefHamza = null, object matchControl = null)
        {
            if (findText is string) Text = (string)findText;
            if (matchCase is bool) MatchCase = (bool)matchCase;
            if (matchWholeWord is bool) MatchWholeWord = (bool)matchWholeWord;
            if (matchWildcards is bool) MatchWildcards = (bool)matchWildcards;
            if (forward is bool) Forward = (bool)forward;
            if (wrap is WdFindWrap) Wrap = (WdFindWrap)wrap;
            if (format is bool) Format = (bool)format;
            if (replaceWith is string) Replacement.Text = (string)replaceWith;
            var mode = replace is WdReplace ? (WdReplace)replace : WdReplace.wdReplaceNone;

            Found = false;
            if (string.IsNullOrEmpty(Text) || (Format && Font.Underline != WdUnderline.wdUnderlineNone))
                return false;

            var doc = _owner.Document;
            var regex = new Regex(ToPattern(Text, MatchWildcards, MatchWholeWord),
                MatchCase || MatchWildcards ? RegexOptions.None : RegexOptions.IgnoreCase);

            // A collapsed span, or one that is the last found text, searches on to the end of the
            // story (wrapping when asked); any other span is searched inside.
            int from = _owner.Start, to = _owner.End;
            bool scoped = from != to && !(from == _foundStart && to == _foundEnd);
            if (!scoped)
            {
                from = Forward ? _owner.End : 0;
                to = Forward ? doc.Length : _owner.Start;
            }

            if (mode == WdReplace.wdReplaceAll)
            {
                int count = 0, pos = from, end = to;
                while (pos <= end)
                {
                    var m = regex.Match(doc.GetText(0, end), pos);
                    if (!m.Success || m.Index + m.Length > end)
                        break;
                    var with = ReplaceText(Replacement.Text ?? "", m);
                    doc.Replace(m.Index, m.Index + m.Length, with);
                    end += with.Length - m.Length;
                    pos = m.Index + with.Length + (m.Length == 0 ? 1 : 0);
                    count++;
                }
                Found = count > 0;
                return Found;
            }

            var found = Search(regex, doc.GetText(0, doc.Length), from, to);
            if (found == null && !scoped && Wrap == WdFindWrap.wdFindContinue)
                found = Forward ? Search(regex, doc.GetText(0, doc.Length), 0, from) : Search(regex, doc.GetText(0, doc.Length), to, doc.Length);
            if (found == null)
                return false;

            int start = found.Index, length = found.Length;
            if (mode == WdReplace.wdReplaceOne)
            {
                var with = ReplaceText(Replacement.Text ?? "", found);
                doc.Replace(start, start + length, with);
                length = with.Length;
            }
            _foundStart = start;
            _foundEnd = start + length;
            _owner.SetSpan(_foundStart, _foundEnd);
            Found = true;
            return true;
        }

        private Match Search(Regex regex, string text, int from, int to)
        {
            Match last = null;
            for (var m = regex.Match(text, from); m.Success && m.Index + m.Length <= to; m = m.NextMatch())
            {
                if (Forward)
                    return m;
                last = m;
            }
            return last;
        }

        /// <summary>Word's find text as a regular expression.</summary>
        internal static string ToPattern(string text, bool wildcards, bool wholeWord)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '^' && i + 1 < text.Length)
                {
                    sb.Append(SpecialCode(text[++i]));
                }
                else if (!wildcards)
                {
                    sb.Append(Regex.Escape(c.ToString()));
                }
                else if (c == '\\' && i + 1 < text.Length)
                {
                    sb.Append(Regex.Escape(text[++i].ToString()));
                }
                else if (c == '[')
                {
                    int close = text.IndexOf(']', i + 1);
                    if (close < 0)
                        throw new ArgumentException("Unmatched [ in the find text: " + text);
                    var set = text.Substring(i + 1, close - i - 1);
                    sb.Append(set.StartsWith("!") ? "[^" + set.Substring(1).Replace("\\", "\\\\") + "]" : "[" + set.Replace("\\", "\\\\") + "]");
                    i = close;
                }
                else if (c == '{')
                {
                    int close = text.IndexOf('}', i + 1);
                    sb.Append(text.Substring(i, close - i + 1).Replace(';', ','));
                    i = close;
                }
                else
                {
                    switch (c)
                    {
                        case '?': sb.Append("."); break;
                        case '*': sb.Append("[\\s\\S]*?"); break;
                        case '@': sb.Append("+"); break;
                        case '<': sb.Append("\\b(?=\\w)"); break;
                        case '>': sb.Append("\\b(?<=\\w)"); break;
                        case '(':
                        case ')': sb.Append(c); break;
                        default: sb.Append(Regex.Escape(c.ToString())); break;
                    }
                }
            }
            return wholeWord && !wildcards ? "\\b" + sb + "\\b" : sb.ToString();
        }

        private static string SpecialCode(char code)
        {
            switch (code)
            {
                case 'p': return "\\r";
                case 'l': return "\\v";
                case 't': return "\\t";
                case 'm': return "\\f";
                case '#': return "\\d";
                case '$': return "\\p{L}";
                case '?': return ".";
                case 'w': return "\\s+";
                case '^': return "\\^";
                default: return Regex.Escape("^" + code);
            }
        }

        /// <summary>Word's replacement text for one match: ^p, ^l, ^t, ^&amp; (the found text) and,
        /// with wildcards, \1 to \9.</summary>
        private string ReplaceText(string with, Match m)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < with.Length; i++)
            {
                char c = with[i];
                if (c == '^' && i + 1 < with.Length)
                {
                    char code = with[++i];
                    sb.Append(code == 'p' ? "\r" : code == 'l' ? "\v" : code == 't' ? "\t" : code == '&' ? m.Value : code == '^' ? "^" : "^" + code);
                }
                else if (c == '\\' && MatchWildcards && i + 1 < with.Length && char.IsDigit(with[i + 1]))
                {
                    sb.Append(m.Groups[with[++i] - '0'].Value);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }

    public class Replacement : COMObject
    {
        public string Text { get; set; }
        public Font Font { get; } = new Font();

        public void ClearFormatting()
        {
        }
    }

    /// <summary>Character formatting asked of a find or set on a span; the stand-in keeps the values
    /// only.</summary>
    public class Font : COMObject
    {
        public WdUnderline Underline { get; set; }
        public int Bold { get; set; }
        public int Italic { get; set; }
        public int Superscript { get; set; }
        public int Subscript { get; set; }
        public float Size { get; set; }
        public string Name { get; set; }
        public WdColor Color { get; set; }
    }

    /// <summary>Paragraph layout values; the stand-in lays out no pages, so they are kept only.</summary>
    public class ParagraphFormat : COMObject
    {
        public float CharacterUnitFirstLineIndent { get; set; }
        public float CharacterUnitLeftIndent { get; set; }
        public float SpaceBefore { get; set; }
        public float SpaceAfter { get; set; }
        public float FirstLineIndent { get; set; }
        public float LeftIndent { get; set; }
        public float LineUnitBefore { get; set; }
        public float LineUnitAfter { get; set; }
    }

    /// <summary>List numbering of a span. The stand-in reads no numbering definitions, so its
    /// paragraphs carry no list numbers and there are none to turn into text.</summary>
    public class ListFormat : COMObject
    {
        public string ListString { get { return ""; } }

        public void ConvertNumbersToText(object numberType = null)
        {
        }
    }

    public class Shading : COMObject
    {
        public WdTextureIndex Texture { get; set; }
        public WdColor BackgroundPatternColor { get; set; }
    }
}
