/*
 * Hosts an embedded web view behind the IHyperlinkResource interface. It owns a ResOnlineViewModel
 * and maps the interface calls onto it: GetView returns the control itself, Upload calls Save, and
 * IsCanUpload reports CanSaveExecute.
 */
using AddinService.Interface.ResourceOnline;
using RalmeNix.ResourceOnline.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.ResourceOnline.Control
{
    /// <summary>
    /// NewWebResCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class NewWebResCtrl : UserControl,IHyperlinkResource
    {
        private readonly ResOnlineViewModel _resOnlineViewModel;

        public NewWebResCtrl()
        {
            InitializeComponent();
            _resOnlineViewModel = new ResOnlineViewModel();
            this.DataContext = _resOnlineViewModel;
        }
        private void NewWebResCtrl_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Passes the view model's own current Title back to AddOnlineRes.
            _resOnlineViewModel.AddOnlineRes(_resOnlineViewModel.Title);
        }

        #region 实现接口

        /// <summary>
        /// 获取视图。
        /// </summary>
        public UserControl GetView()
        {
            return this;
        }
        /// <summary>
        /// 上传。
        /// </summary>
        public void Upload()
        {
            _resOnlineViewModel.Save();
        }

        /// <summary>
        /// 是否可以上传。
        /// </summary>
        public bool IsCanUpload()
        {
            // Upload relies on this check, so the two stay consistent as long as Save only
            // proceeds when CanSaveExecute is true.
            return _resOnlineViewModel.CanSaveExecute();
        }
        
        #endregion

        public void Dispose()
        {
            // Disposing releases only the webkitCtrl element, and only when it exists; the view
            // model is left as it is.
            if (webkitCtrl != null)
            {
                webkitCtrl.Dispose();
            }
        }
    }
}
