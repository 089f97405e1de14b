namespace RalmeNix.CommonUIControl.AiRichTextBox
{
    /// <summary>
    /// 背景选项对象
    /// </summary>
    public class Background
    {
        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="colour">颜色</param>
        /// <param name="width">宽度</param>
        /// <param name="bckGround">背景</param>
        public Background(string colour, string width, string bckGround)
        {
            // All three values are stored as given, with no checks for empty values.
            Colour = colour;
            Width = width;
            BckGround = bckGround;
        }

        /// <summary>
        /// 颜色
        /// </summary>
        public string Colour { get; set; }

        /// <summary>
        /// 宽度
        /// </summary>
        public string Width { get; set; }

        /// <summary>
        /// 背景
        /// </summary>
        public string BckGround { get; set; }
    }
}
