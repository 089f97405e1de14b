/*
 * Shows a PDF resource through an embedded web control that runs the pdf.js viewer. Once the web
 * control reports that it has been created, the view copies the view model's file under a fresh
 * GUID name into the pdfjs/web folder beside the application. It then points the control at
 * viewer.html with that file name and the current language as query parameters. SetViewModel only
 * sets the DataContext and editability, so the URL is built from whatever PDFViewModel is the
 * DataContext when AfterCreated fires. Dispose marks the view closed, disposes the web control and
 * broadcasts MSG_REFUSHRECOURSEWARE.
 */
namespace RalmeNix.GeneralFile.View.Public
{
    using RalmeNix.BusinessCommon;
    using RalmeNix.BusinessCommon.ConstValue;
    using RalmeNix.Core;
    using RalmeNix.GeneralFile.ViewModel.Public;
    using RalmeNix.LaunchMVVM;
    using RalmeNix.UIResources.Controls;
    using MelroRex.LaunchUtils;
    using static AddinService.Interface.CoreService;
    using AddinService.Interface.Resource.Other;
    using AddinService.Interface.Resource.Panel;
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interop;
    using WpfWebControl;
    using WpfWebControl.jscallback;
    using AddinService.Message;
    using RalmeNix.Core.Interface.Message;

    public partial class PDFView : UserControl, IResourceView, IWinFormHostable
    {
        /// <summary>
        /// JavaScript callback object for the viewer page. It holds the view only through a
        /// WeakReference, so registering it with the web control does not keep the view alive.
        /// </summary>
        public class PdfJsCallBack : JsHtmlCallBackBase
        {
            private readonly WeakReference _view;

            public PdfJsCallBack(PDFView view)
            {
                this._view = new WeakReference(view);
            }

        }

        #region 变量
        /// <summary>
        /// Set by Dispose and checked by WebKitOnAfterCreated, so a browser that finishes creating
        /// after closing loads nothing.
        /// </summary>
        private bool _bHasClosed; // 是否已经关闭
        #endregion

        public PDFView()
        {
            InitializeComponent();
            // The callback object is registered and AfterCreated is hooked before any URL is set,
            // so the page can use the callback from its first load.
            this.WebKit.RegisterJsObject(new PdfJsCallBack(this));
            this.WebKit.AfterCreated += this.WebKitOnAfterCreated;
        }

        #region 初始化
        private void WebKitOnAfterCreated()
        {
            // Exits when Dispose already ran before the browser finished creating.
            if (this._bHasClosed)
            {
                return;
            }
            // DataContext is a dependency property owned by the UI thread, so it is read through
            // DispatcherUtils.Invoke.
            DispatcherUtils.Invoke(() =>
            {
                var viewModel = DataContext as PDFViewModel;
                // Without a PDFViewModel in the DataContext, no file is copied and no URL is set.
                if (viewModel != null)
                {
                    var locale = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType().ToString();
                    // 将文件拷贝到pdf/web目录下供pdf.js调用。
                    // 此处使用不重复的guid使多语言加载相同文件时，pdf.js可以区分各个数据流。
                    string copyFileName = Guid.NewGuid() + ".pdf";
                    FileUtils.Copy(viewModel.Uri, SystemConstValue.CURRENT_PATH_RIGHT + @"pdfjs/web/" + copyFileName);
                    // If the language type's name were zh_CN, the URL would end with
                    // ?file=<guid>.pdf&locale=zh-CN, because underscores become hyphens.
                    WebKit.Url = "http://aibrowser/pdfjs/web/viewer.html" + "?file=" + copyFileName + "&locale=" + locale.Replace("_","-");
                }
            });
        }

        private void PDFView_OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        #endregion //初始化

        #region IResourceView接口实现

        public void Dispose()
        {
            this._bHasClosed = true;
            this.WebKit.Dispose();
            // Colleagues are notified only after the web control has been disposed.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRECOURSEWARE);
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            var viewmodel = viewModel as PDFViewModel;
            if (viewmodel != null)
            {
                this.DataContext = viewmodel;
                // Editing can only be switched off here and is never switched back on.
                if (false == viewmodel.PropertiesCanEdit)
                {
                    this.ResourcePro.IsEditable = false;
                }
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        #endregion //IResourceView接口实现

        private void ResourcePro_ResourcePropertyChanged(object sender, RoutedPropertyChangedEventArgs<AddinService.EventArgs.Resource.ResourcePropertyChangedEventArgs> e)
        {
            // Any property edit reported by the ResourcePro panel marks the view model as edited,
            // provided it derives from PubViewModeBase.
            if (this.DataContext is PubViewModeBase)
            {
                (this.DataContext as PubViewModeBase).HaveEdit = true;
            }
        }
    }
}
