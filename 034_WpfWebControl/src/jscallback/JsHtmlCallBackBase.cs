using System;
using MelroRex.LaunchUtils;

namespace WpfWebControl.jscallback
{
    /// <summary>
    /// The object a page calls through the JS scheme handler (WpfWebkit.RegisterJsObject): a POST
    /// with method=&lt;name&gt; runs that public method. Pages under FakeHttpDomain are files of the
    /// program's folder CurrentPathRight.
    /// </summary>
    public class JsHtmlCallBackBase : IDisposable
    {
        public const string FakeHttpDomain = "http://aibrowser/";

        /// <summary>
        /// The program's folder with forward slashes, ending in one.
        /// </summary>
        public static string CurrentPathRight
        {
            get
            {
                var currentPath = AppDomain.CurrentDomain.BaseDirectory.Replace("\\", "/");
                return currentPath.EndsWith("/") ? currentPath : currentPath + "/";
            }
        }

        public virtual void saveLog(string logStr)
        {
            Log.Write(Log.LogType.Info, logStr, "", "");
        }

        /// <summary>
        /// 0 phone (app store), 1 phone (Xiaomi assistant), 2 PC standalone, 3 client.
        /// </summary>
        public virtual string getReaderType()
        {
            return "3";
        }

        public virtual string getViewWindowHeight()
        {
            return "0";
        }

        public virtual void Dispose()
        {
        }
    }
}
