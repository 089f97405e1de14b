/*
 * Object exposed to the formula editor page's script. The page calls its methods to write logs, to
 * read the zoom level and the reader type, and to hand back the LaTeX text and its Base64 image.
 * That text and image are stored on the owning LatexWindows before it is closed through
 * SaveImageCallBack. The window is held only through a WeakReference, so each callback that needs
 * it returns without effect once the window has been collected.
 */
using System;
using System.Globalization;
using MelroRex.LaunchUtils;
using WpfWebControl.jscallback;

namespace RalmeNix.CommonUIControl.QuestionControl.RichTextEditorControl
{
    /// <summary>
    /// JS回调类型。
    /// </summary>
    public class JsHtmlCallBack : JsHtmlCallBackBase
    {
        private readonly WeakReference _refrence;

        public JsHtmlCallBack(LatexWindows view)
        {
            _refrence = new WeakReference(view);
        }

        public void exePlugPlayer(string type, string jsonStr)
        {
            //type为插件类型，jsonStr为插件对应参数
        }

        public void turnPage(string src)
        {
            //跳转响应事件
        }

        public void saveLog(string logStr)
        {
            // Log lines from the page are written at Info level with empty extra arguments.
            Log.Write(Log.LogType.Info, logStr, "", "");
        }

        /// <summary>
        /// 获取阅读器类型
        /// </summary>
        /// <returns></returns>
        public string getReaderType()
        {
            //0表示为手机应用宝，1表示为手机小米助手，2表示电脑单机版，3表示使客户端
            return "3";
        }


        public string getViewWindowHeight()
        {
            return "0";
        }

        public string getViewWindowZoom()
        {
            // The zoom is formatted with the invariant culture, so the page always gets a dot as
            // decimal separator; an empty string means the window is gone.
            var view = _refrence.Target as LatexWindows;
            if (view != null)
            {
                return view.wbGameFlash.Zoomlevel.ToString(CultureInfo.InvariantCulture);
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取当前的Latex内容
        /// </summary>
        /// <param name="param"></param>
        public void getLatex(string param)
        {
            var view = _refrence.Target as LatexWindows;
            if (view == null)
            {
                return;
            }
            view.LatexContent = param;
            // A non-empty formula asks the page to run getBase64ImageCallBack() and leaves the
            // window open; an empty one closes the window as saved right away, without an image.
            if (!string.IsNullOrEmpty(param))
            {
                view.wbGameFlash.WebBrowser.ExecuteScript("getBase64ImageCallBack();");
            }
            else
            {
                view.SaveImageCallBack();
            }
        }

        /// <summary>
        /// 获取当前Latex的BASE64（图片）内容
        /// </summary>
        /// <param name="param"></param>
        public void getBase64Image(string param)
        {
            var view = _refrence.Target as LatexWindows;
            if (view == null)
            {
                return;
            }
            // The image is stored before SaveImageCallBack queues the close, so it is already set
            // when IsSave turns true.
            view.LatexBase64Content = param;
            view.SaveImageCallBack();
        }

      

        public void pupToolbar(string plugs, string jsonStr)
        {
            //工具栏弹起的插件，plugs为插件名称集合，jsonStr为插件对应参数
           
        }
    }
}
