namespace RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert
{
    /// <summary>Html标记类型
    /// Types of html token
    /// </summary>
    internal enum HtmlTokenType
    {
        /// <summary>开始标签
        /// element opening tag
        /// </summary>
        OpeningTagStart,
        /// <summary>结束标签
        /// element closing tag
        /// </summary>
        ClosingTagStart,
        /// <summary>标签结束
        /// element tag end
        /// </summary>
        TagEnd,
        /// <summary>空标签结束
        /// element empty tag end
        /// </summary>
        EmptyTagEnd,
        /// <summary>“=”
        /// equal sign separating an html attribute name and its value in an opening tag
        /// </summary>
        EqualSign,
        /// <summary>名称
        /// name (of an element or of an attribute) in an html opening tag
        /// </summary>
        Name,
        /// <summary>值
        /// value of an attribute, either quoted or not, in an html opening tag
        /// </summary>
        Atom,
        /// <summary>文字
        /// text inside an html element
        /// </summary>
        Text,
        /// <summary> 
        /// html comment <!---->
        /// </summary>
        Comment,
        /// <summary>
        /// end of html document
        /// </summary>
        EOF
    }
}
