/*
 * Builds a single string buffer, to which callers append plain text, CRLF line breaks and
 * HTML-like img tags. They then read the result with GetText and reset it with Clear.
 */
namespace IxbeRa.DocxToQuestion
{
    public class Store
    {
        /// <summary>
        /// 添加文本
        /// </summary>
        public void AddText(string text)
        {
            _text += text;
        }
        /// <summary>
        /// 添加文本换行
        /// </summary>
        public void AddTextNL(string text)
        {
            AddText(text);
            AddNL();
        }
        /// <summary>
        /// 添加换行
        /// </summary>
        public void AddNL()
        {
            // Line breaks are always the two-character CRLF sequence, whatever the platform.
            _text += "\r\n";
        }




        /// <summary>
        /// The formula variant also carries the formula code and a fixed type attribute. Its
        /// placeholders are filled in the order src, width, height, code.
        /// </summary>
        private const string MathImg = "<img src=\"{0}\" Width=\"{1}\" Height=\"{2}\" code=\"{3}\" type=\"for\"/>";
        private const string Img = "<img src=\"{0}\" Width=\"{1}\" Height=\"{2}\"/>";

        /// <summary>
        /// 添加图片
        /// </summary>
        public void AddImage(string src, string width, string height = null)
        {
            // If height is left at null, string.Format writes it as empty, producing Height="".
            _text += string.Format(Img, src, width, height);
        }
        /// <summary>
        /// 添加数学公式图片
        /// </summary>
        public void AddMathImage(string src, string width, string height, string code)
        {
            _text += string.Format(MathImg, src, width, height, code);
        }
        /// <summary>
        /// 获取文本
        /// </summary>
        public string GetText()
        {
            return _text;
        }
        /// <summary>
        /// 清空文本
        /// </summary>
        public void Clear()
        {
            _text = "";
        }
        /// <summary>
        /// 文本
        /// </summary>
        private string _text = "";
    }
}
