/*
 * Owns one Word application instance driven through NetOffice, plus the document opened in it. The
 * constructor starts Word. Open and Save act on the first document of the Documents collection,
 * and on failure they log and return false. Dispose closes that document without saving and quits
 * Word. The static boxed true, false and missing values are the arguments other classes pass to
 * Word's methods.
 */
using System;
using System.Reflection;
using MelroRex.LaunchUtils;

namespace RalmeNix.QuestionImport.ViewModel.WordAnalyse
{
    public class MSWord : IDisposable
    {
        private NetOffice.WordApi.Application wordApp;
        private NetOffice.WordApi.Document wordDoc;
        private bool disposed;
        public static object trueValue = true;
        public static object falseValue = false;
        public static object missValue = Missing.Value;
        private string strContent = string.Empty;

        /// <summary>
        /// 构造函数
        /// </summary>
        public MSWord()
        {
            // Word starts as soon as an instance is built and keeps running until Dispose() quits
            // it.
            wordApp = new NetOffice.WordApi.Application();
        }

        public NetOffice.WordApi.Document Document
        {
            get
            {
                return wordDoc;
            }
        }

        public NetOffice.WordApi.Application Application
        {
            get
            {
                return wordApp;
            }
        }

        public string WordContent
        {
            get
            {
                return strContent;
            }
        }

        public bool Open(string path)
        {
            try
            {
                // After opening, item 1 of the collection becomes wordDoc, since Word collections
                // count from 1. Zero documents returns false.
                wordApp.Documents.Open(path);
                if (wordApp.Documents.Count > 0)
                    wordDoc = wordApp.Documents[1];
                else
                    return false;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, "word文档打开失败，路径为：" + path+ " 异常信息为："+ex);
                return false;
            }
            return true;
        }

        public bool Save(string path)
        {
            try
            {
                if (wordApp.Documents.Count > 0)
                {
                    // Save re-reads item 1 into wordDoc before saving it under path.
                    wordDoc = wordApp.Documents[1];
                    wordDoc.SaveAs(path);
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, "word文档保存失败，路径为：" + path+ " 异常信息为："+ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 析构函数
        /// </summary>
        ~MSWord()
        {
            // The finalizer passes false, so it only sets the flag, and Word is closed only
            // through Dispose().
            Dispose(false);
        }

        /// <summary>
        /// 析构函数
        /// </summary>
        public void Dispose()
        {
            try
            {
                Dispose(true);
                System.GC.SuppressFinalize(this);
            }
            catch (Exception e)
            {
                MelroRex.LaunchUtils.Log.Write(Log.LogType.Error, "资源释放发生异常", "MSWord资源释放发生异常,异常信息:" + e.ToString());
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (wordApp != null)
                    {
                        // Passing false for SaveChanges discards any edits left in the document.
                        // The document is closed before Quit.
                        if (wordDoc != null)
                            wordDoc.Close(falseValue, missValue, missValue);
                        wordApp.Quit(falseValue, missValue, missValue);
                    }
                }
            }
            disposed = true;
        }
    }
}
