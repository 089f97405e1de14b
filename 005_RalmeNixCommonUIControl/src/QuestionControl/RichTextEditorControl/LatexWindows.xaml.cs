/*
 * Window that hosts the web formula editor. On load it registers a JsHtmlCallBack with the browser
 * control. Once the browser exists, it points the browser at the configured formula address,
 * adding any starting LaTeX and the English locale flag. OK asks the page to run
 * getLatexCallBack(), and when the page calls getLatex and getBase64Image, those fill LatexContent
 * and LatexBase64Content and end in SaveImageCallBack. IsSave is set to true on that path and to
 * false on Cancel, both paths close the window, and unloading disposes the browser.
 */
using System;
using System.Windows;
using AddinService.Enum;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon;
using ServerConfig = RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.CommonUIControl.QuestionControl.RichTextEditorControl
{
    /// <summary>
    /// LatexWindows.xaml 的交互逻辑
    /// </summary>
    public partial class LatexWindows
    {
        /// <summary>
        /// 是否保存
        /// </summary>
        public bool IsSave { get; set; }

        /// <summary>
        /// latex内容
        /// </summary>
        public string LatexContent { get; set; }

        /// <summary>
        /// latex的Base64内容
        /// </summary>
        public string LatexBase64Content { get; set; }

        /// <summary>
        /// 加载时的内容
        /// </summary>
        public string LoadLatex { set; get; }

        public LatexWindows()
        {
            InitializeComponent();
        }

        public LatexWindows(string latexContent)
        {
            InitializeComponent();
            // The text is only stored here; it is added to the address later, in
            // webBrowser_AfterCreated.
            LoadLatex = latexContent;
        }

        #region 加载时事件

        /// <summary>
        /// 界面加载完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LatexWindows_Loaded(object sender, RoutedEventArgs e)
        {
            //注册jsobject对象到网页
            wbGameFlash.RegisterJsObject(new JsHtmlCallBack(this));
            //添加webbrowser创建成功后的事件
            wbGameFlash.AfterCreated += webBrowser_AfterCreated;
        }

        /// <summary>
        /// 界面卸载完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LatexWindows_OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.wbGameFlash.Dispose();
        }

        /// <summary>
        /// 创建完成
        /// </summary>
        private void webBrowser_AfterCreated()
        {
            string url = ServerConfig.ServerUriService.FormulaUrl;

            //创建成功跳转到对应的页面
            if (!string.IsNullOrEmpty(url) && url.EndsWith("/"))
            {
                // One trailing slash is trimmed so that the query follows the path directly;
                // "formula/" becomes "formula" before "?latex=" is appended.
                url = url.Substring(0, url.Length - 1);
            }
            if (string.IsNullOrEmpty(this.LoadLatex))
            {
                wbGameFlash.Url = url;
                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
                {
                    wbGameFlash.Url += "?locale=en_US";
                }
            }
            else
            {
                wbGameFlash.Url = url + "?latex=" + this.LoadLatex;
                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
                {
                    // The locale is joined with & here because ?latex= has already opened the
                    // query string.
                    wbGameFlash.Url += "&locale=en_US";
                }
            }
            // Brings the window to the foreground once the page address is set.
            Activate();
        }

        #endregion
        /// <summary>
        /// 确定按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_OnClick(object sender, RoutedEventArgs e)
        {
            // The click itself does not close the window; closing waits for the page to call back
            // into JsHtmlCallBack.
            this.wbGameFlash.WebBrowser.ExecuteScript("getLatexCallBack();", ServerConfig.ServerUriService.FormulaUrl);
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            MelroRex.LaunchUtils.DispatcherUtils.BeginInvoke(new Action(() =>
            {
                // The close is queued through DispatcherUtils.BeginInvoke, as in
                // SaveImageCallBack, and IsSave is set before Close so it already holds its value
                // when the window closes.
                this.IsSave = false;
                this.Close();
            }));
        }

        /// <summary>
        /// JS调用保存之后返回的方法
        /// </summary>
        public void SaveImageCallBack()
        {
            //由Js回调的延时调用封装执行需要保存的函数
            MelroRex.LaunchUtils.DispatcherUtils.BeginInvoke(new Action(() =>
            {
                // Called from JsHtmlCallBack when the page reports back; the close is queued
                // rather than run inside that callback.
                this.IsSave = true;
                this.Close();
            }));
        }
    }
}
