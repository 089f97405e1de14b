// Stand-in for Lucene.Chinese (SymbolAnalyzer): an analyzer on the served Lucene.Net 4.8 that cuts a
// text so that a numbering symbol is one token and no character is lost: a run of letters, digits or
// Chinese characters with at most one closing mark of . ． 、 : ： ) ） after it ("12.", "A．",
// "答案：", "一、"), a bracketed run ("(1)", "（2）", "【答案】"), or any other single character
// (a space, a punctuation mark, a character of "<br/>").
using System.IO;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.TokenAttributes;

namespace Lucene.Chinese
{
    public sealed class SymbolAnalyzer : Analyzer
    {
        protected override TokenStreamComponents CreateComponents(string fieldName, TextReader reader)
        {
            return new TokenStreamComponents(new SymbolTokenizer(reader));
        }
    }

    internal sealed class SymbolTokenizer : Tokenizer
    {
        private const string Closing = ".．、:：)）";
        private const string Opening = "(（[［【";
        private const string Closed = ")）]］】";
        private readonly ICharTermAttribute _term;
        private readonly IOffsetAttribute _offset;
        private string _text;
        private int _position;

        public SymbolTokenizer(TextReader input) : base(input)
        {
            _term = AddAttribute<ICharTermAttribute>();
            _offset = AddAttribute<IOffsetAttribute>();
        }

        public override bool IncrementToken()
        {
            ClearAttributes();
            if (_text == null)
            {
                _text = m_input.ReadToEnd();
            }
            if (_position >= _text.Length)
            {
                return false;
            }
            int start = _position;
            _position = TokenEnd(_text, start);
            _term.SetEmpty().Append(_text, start, _position - start);
            _offset.SetOffset(CorrectOffset(start), CorrectOffset(_position));
            return true;
        }

        private static int TokenEnd(string text, int start)
        {
            int end = WordEnd(text, start);
            if (end > start)
            {
                return end < text.Length && Closing.IndexOf(text[end]) >= 0 ? end + 1 : end;
            }
            int open = Opening.IndexOf(text[start]);
            if (open >= 0)
            {
                end = WordEnd(text, start + 1);
                if (end > start + 1 && end < text.Length && Closed.IndexOf(text[end]) >= 0)
                {
                    return end + 1;
                }
            }
            return start + 1;
        }

        private static int WordEnd(string text, int start)
        {
            int end = start;
            while (end < text.Length && char.IsLetterOrDigit(text[end]))
            {
                end++;
            }
            return end;
        }

        public override void End()
        {
            base.End();
            int end = CorrectOffset(_text == null ? 0 : _text.Length);
            _offset.SetOffset(end, end);
        }

        public override void Reset()
        {
            base.Reset();
            _text = null;
            _position = 0;
        }
    }
}
