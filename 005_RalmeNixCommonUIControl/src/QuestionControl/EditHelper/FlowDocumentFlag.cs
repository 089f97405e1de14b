/*
 * Normalizes the inline text of a FlowDocument in place, in two separate passes that each return
 * the same document instance. RunSetLanguage tags each Run it reaches as en-us unless the Run is
 * already tagged exactly "en". ClearRunCenter removes a locally set Center baseline alignment from
 * Runs. Both passes walk only top-level Paragraph blocks, then their inlines, recursing through
 * nested Span elements, and the public per-Paragraph and per-Span helpers can also be called on
 * their own.
 */
using System;
using System.Windows.Markup;
using System.Windows.Documents;
using System.Windows;

namespace RalmeNix.CommonUIControl.QuestionControl.EditHelper
{
    #region FlowDocumentFlag

    /// <summary>
    /// FlowDocumentFlag
    /// </summary>
    public static class FlowDocumentFlag
    {
        /// <summary>
        /// FlowDocument开始
        /// </summary>
        public const string FLOWDOCUMENT_START = "<FlowDocument xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">";
        /// <summary>
        /// FlowDocument结尾
        /// </summary>
        public const string FLOWDOCUMENT_END = "</FlowDocument>";
        /// <summary>
        /// Table开始
        /// </summary>
        public const string TABLE_START = "<Table";


        #region RunSetLanguage

        /// <summary>
        /// 设置Run.Language
        /// </summary>
        /// <param name="document">Document</param>
        /// <returns>Document</returns>
        public static FlowDocument RunSetLanguage(FlowDocument document)
        {

            //1.0、遍历 document 所有元素，设置Run相关属性
            BlockCollection blockCollection = document.Blocks;
            foreach (Block block in blockCollection)
            {
                String type = block.GetType().Name;
                // Matching on the exact runtime type name means only blocks whose type is
                // Paragraph itself are processed; Table, List, Section and any other block are
                // passed over, along with the Runs they contain.
                switch (type)
                {

                    case "Paragraph":
                        if (block is Paragraph)
                        {
                            SetParagraphRunLanguage(block as Paragraph);
                        }
                        break;

                    default:
                        break;
                }
            }
            return document;
        }

        /// <summary>
        /// SetSpanRunLanguage
        /// </summary>
        /// <param name="span">Span</param>
        public static void SetSpanRunLanguage(Span span)
        {
            foreach (Inline inline in span.Inlines)
            {
                if (inline.GetType().Name == "Run")
                {
                    if (inline is Run)
                    {
                        XmlLanguage xmlLanguage = (inline as Run).Language;
                        // A Run tagged exactly "en" keeps its tag; anything else, including
                        // "en-us", another language or a null language, is set to en-us.
                        if (xmlLanguage != null && Object.Equals(xmlLanguage.IetfLanguageTag, "en"))
                        {
                            continue;
                        }
                        (inline as Run).Language = XmlLanguage.GetLanguage("en-us");
                    }
                }

                // The exact name check descends only into plain Span objects; Span subclasses such
                // as Bold, Italic or Hyperlink report their own type name and are not searched, so
                // Runs inside them keep their language.
                if (inline.GetType().Name == "Span")
                {
                    SetSpanRunLanguage(inline as Span);
                }
            }
        }

        /// <summary>
        /// SetParagraphRunLanguage
        /// </summary>
        /// <param name="paragraph">Paragraph</param>
        public static void SetParagraphRunLanguage(Paragraph paragraph)
        {
            // Applies the same per-Run rule as SetSpanRunLanguage to the paragraph's direct
            // inlines, and hands nested plain Spans to that method for recursion.
            foreach (Inline inline in paragraph.Inlines)
            {

                if (inline.GetType().Name == "Run")
                {
                    if (inline is Run)
                    {
                        XmlLanguage xmlLanguage = (inline as Run).Language;
                        if (xmlLanguage != null && Object.Equals(xmlLanguage.IetfLanguageTag, "en"))
                        {
                            continue;
                        }
                        (inline as Run).Language = XmlLanguage.GetLanguage("en-us");
                    }
                }
                else if (inline.GetType().Name == "Span")
                {
                    if (inline is Span)
                    {
                        SetSpanRunLanguage(inline as Span);
                    }
                }
            }
        }
        #endregion

        #region ClearRunCenter

        /// <summary>
        /// 清除Run.BaselineAlignment 居中属性
        /// </summary>
        /// <param name="document">Document</param>
        /// <returns>Document</returns>
        public static FlowDocument ClearRunCenter(FlowDocument document)
        {

            //1.0、遍历 document 所有元素，设置Run相关属性
            BlockCollection blockCollection = document.Blocks;
            foreach (Block block in blockCollection)
            {
                String type = block.GetType().Name;
                // Walks the same top-level Paragraph blocks as RunSetLanguage; other block types
                // are left untouched.
                switch (type)
                {
                    case "Paragraph":
                        if (block is Paragraph)
                        {
                            ClearParagraphRunCenter(block as Paragraph);
                        }
                        break;

                    default:
                        break;
                }
            }
            return document;
        }

        /// <summary>
        /// ClearSpanRunCenter
        /// </summary>
        /// <param name="span">Span</param>
        public static void ClearSpanRunCenter(Span span)
        {
            foreach (Inline inline in span.Inlines)
            {
                if (inline.GetType().Name == "Run")
                {
                    if (inline is Run)
                    {
                        // ClearValue removes only the Run's local value, so its alignment then
                        // comes from style, inheritance or the default rather than being forced to
                        // another value; Runs with any other alignment keep it.
                        if ((inline as Run).BaselineAlignment == BaselineAlignment.Center)
                        {
                            (inline as Run).ClearValue(Inline.BaselineAlignmentProperty);
                        }
                    }
                }

                if (inline.GetType().Name == "Span")
                {
                    ClearSpanRunCenter(inline as Span);
                }
            }
        }

        /// <summary>
        /// ClearParagraphRunCenter
        /// </summary>
        /// <param name="paragraph">Paragraph</param>
        public static void ClearParagraphRunCenter(Paragraph paragraph)
        {
            foreach (Inline inline in paragraph.Inlines)
            {

                // Mirrors ClearSpanRunCenter for the paragraph's direct inlines and passes nested
                // plain Spans to it; Span subclasses such as Bold are skipped here too.
                if (inline.GetType().Name == "Run")
                {
                    if (inline is Run)
                    {
                        if ((inline as Run).BaselineAlignment == BaselineAlignment.Center)
                        {
                            (inline as Run).ClearValue(Inline.BaselineAlignmentProperty);
                        }
                    }
                }
                else if (inline.GetType().Name == "Span")
                {
                    if (inline is Span)
                    {
                        ClearSpanRunCenter(inline as Span);
                    }
                }
            }
        }
        #endregion
    }
    #endregion
}
