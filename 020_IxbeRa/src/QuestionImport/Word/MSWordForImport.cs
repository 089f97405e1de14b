/*
 * Wraps a Word instance, started through NetOffice in the constructor, for preparing documents to
 * import. After Open sets the current document, callers can delete its comments, replace each
 * field with an inline picture, and save a copy. Dispose closes the document and quits Word
 * without saving. Most methods catch exceptions and return false or continue, so failures surface
 * only as return values or unchanged content. ConvertField2Image needs a document to be open
 * first, because Document is null until Open succeeds.
 */
using NetOffice;
using NetOffice.WordApi;
using NetOffice.WordApi.Enums;
using System;
using System.Linq;
using System.Windows.Forms;

namespace QuestionImport.Word
{
    /// <summary>
    /// 微软word文档操作类封装
    /// </summary>
    public class MSWordForImport : IDisposable
    {
        /// <summary>
        /// These are boxed values passed to COM optional parameters. missValue leaves a parameter
        /// at Word's default.
        /// </summary>
        public static object trueValue = true;
        public static object falseValue = false;
        public static object missValue = System.Reflection.Missing.Value;
        private NetOffice.WordApi.Application wordApp;
        private NetOffice.WordApi.Document wordDoc;
        private bool disposed;

        private String strContent = String.Empty;

        public MSWordForImport()
        {
            wordApp = new NetOffice.WordApi.Application();
        }

        /// <summary>
        /// 当前文档
        /// </summary>
        public NetOffice.WordApi.Document Document
        {
            get { return wordDoc; }
        }

        /// <summary>
        /// 当前Word应用程序
        /// </summary>
        public NetOffice.WordApi.Application Application
        {
            get { return wordApp; }
        }

        /// <summary>
        /// 当前word文档中的内容
        /// </summary>
        public String WordContent
        {
            get { return strContent; }
        }

        /// <summary>
        /// 打开wordApp 文档，默认通过路径读取word文档
        /// </summary>
        /// <param name="path">读写路径</param>
        public bool Open(String path, Boolean isReadOnly = false)
        {
            try
            {
                // The third argument of Documents.Open is ReadOnly. Word collections are 1-based,
                // so index 1 below is the first open document.
                wordApp.Documents.Open(path, missValue, isReadOnly ? trueValue : falseValue);
                if (wordApp.Documents.Count > 0)
                {
                    wordDoc = wordApp.Documents[1];
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 另存为Word文档，默认业务流程中为生成题库使用,解析doc文件扩展名后缀应为 .docx
        /// </summary>
        /// <param name="path">写入文件路径</param>
        public bool Save(String path)
        {
            try
            {
                if (wordApp.Documents.Count > 0)
                {
                    // The current document is fetched again as the first open one before SaveAs,
                    // and the format follows the path's extension.
                    wordDoc = wordApp.Documents[1];

                    wordDoc.SaveAs(path);

                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 删除批注对象
        /// </summary>
        public void DeleteBookMark()
        {
            // This removes every comment in the active document, not bookmarks.
            if (Application.ActiveDocument.Comments != null)
            {
                foreach (NetOffice.WordApi.Comment mark in Application.ActiveDocument.Comments)
                {
                    mark.Delete();
                }
            }
        }

        /// <summary>
        /// 转换域对象为图片
        /// </summary>
        public void ConvertField2Image()
        {
            if (Document.Content.Fields != null)
            {
                // The fields are copied to a list first, because ProcessField deletes each field
                // and would otherwise change the collection being enumerated.
                foreach (NetOffice.WordApi.Field field in Document.Content.Fields.ToList())
                {
                    if (field != null)
                    {
                        ProcessField(field);
                    }
                }
            }
        }

        /// <summary>
        /// 处理域
        /// </summary>
        /// <param name="field"></param>
        private void ProcessField(NetOffice.WordApi.Field field)
        {
            try
            {
                // The clipboard is cleared because the field is passed through it by the Copy and
                // PasteSpecial calls below.
                Clipboard.Clear();

                //域结果文本块（不包含域本身）
                NetOffice.WordApi.Range rang = field.Result;
                //域结果的前一个字符
                NetOffice.WordApi.Range lastRang = field.Result;
                // This range is moved one character back so the picture can be pasted before the
                // field. Its horizontal position, subtracted from that of the field result, gives
                // fw.
                lastRang.Move(WdUnits.wdCharacter, -1);

                //域字符宽度
                float fw = (float)rang.get_Information(WdInformation.wdHorizontalPositionRelativeToPage) - (float)lastRang.get_Information(WdInformation.wdHorizontalPositionRelativeToPage);

                field.Copy();
                field.Select();

                // The copied field is pasted in line as an enhanced metafile at the moved range.
                lastRang.PasteSpecial(0, false, WdOLEPlacement.wdInLine, false, WdPasteDataType.wdPasteEnhancedMetafile);
                // The range is narrowed to the single character before its start, which is where
                // the pasted picture is addressed as InlineShapes[1].
                lastRang.SetRange(lastRang.Start - 1, lastRang.Start);
                float totalWidth = lastRang.InlineShapes[1].Width;

                //裁剪剪贴板图片
                if (fw > 0)
                {
                    // The picture is cropped so that only fw points remain. For example, with a
                    // width of 120 and an fw of 30, CropRight is 90. When fw is not positive, the
                    // picture is left uncropped.
                    lastRang.InlineShapes[1].PictureFormat.CropRight = totalWidth - fw;
                }

                Selection selection = Document.Application.Selection;
                //将光标左移一个单位，再轮循
                for (int index = selection.InlineShapes.Count; index < selection.InlineShapes.Count; index++)
                {
                    selection.MoveLeft(WdUnits.wdCharacter, 1, WdMovementType.wdExtend);
                }
                // With the picture in place, the field itself is removed. Any failure above is
                // swallowed, so a field that fails is kept and the loop moves on.
                field.Delete();
            }
            catch (System.Exception)
            {

            }
        }


        /// <summary>
        /// 析构函数
        /// </summary>
        ~MSWordForImport()
        {
            // The finalizer passes false, so it never touches the COM objects. Only an explicit
            // Dispose closes Word.
            Dispose(false);
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            try
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {

            if (!this.disposed)
            {
                if (disposing)
                {
                    if (wordApp != null)
                    {
                        //关闭文档
                        if (wordDoc != null)
                        {
                            // The document is closed without saving changes, then Word is quit
                            // without saving.
                            wordDoc.Close(falseValue, missValue, missValue);
                        }
                        //关闭wordApp组件对象
                        wordApp.Quit(falseValue, missValue, missValue);
                    }
                }
                // Setting this flag makes later Dispose calls do nothing.
                this.disposed = true;
            }
        }
    }
}
