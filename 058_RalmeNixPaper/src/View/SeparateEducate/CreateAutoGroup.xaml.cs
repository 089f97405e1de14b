/*
 * Hosts the auto-group creation screen as a resource panel. SetViewModel stores a
 * CreateAutoGroupViewModel and makes it the DataContext that the XAML bindings read. Dispose
 * removes this instance's messenger registrations for three message keys.
 */
using System.Windows.Controls;
using AddinService.Interface.Resource.Panel;
using RalmeNix.Paper.ViewModel.SeparateEducateViewModel;
using RalmeNix.Core.Interface.Message;
using RalmeNix.Core;
using AddinService.Message;
using RalmeNix.CommonUIControl.QuestionControl.ConnectionLine;
using System.Windows;
using RalmeNix.Paper.Language;

namespace RalmeNix.Paper.View.SeparateEducate
{
    /// <summary>
    /// 自动分组创建界面
    /// </summary>
    public partial class CreateAutoGroup : UserControl, IResourceView
    {
        public CreateAutoGroupViewModel CreateAutoGroupVm { get; set; }

        public CreateAutoGroup()
        {
            InitializeComponent();
        }
        #region 开放方法
        public void SetViewModel(object viewModel)
        {
            // An argument of any other type is ignored, so CreateAutoGroupVm and DataContext keep
            // whatever they held before.
            if (viewModel is CreateAutoGroupViewModel)
            {
                CreateAutoGroupVm = viewModel as CreateAutoGroupViewModel;
                this.DataContext = CreateAutoGroupVm;
                
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        public void Dispose()
        {
            // Each unregister call is keyed by message name plus this instance, so only this
            // view's handlers for those keys are removed.
            IMessangerService service = CoreFactory.GetInstance().GetMessangerService();
            //取消注册
            service.GetMessanger().UnRegister(SystemMsg.MSG_RESOURCEREF, this);
            service.GetMessanger().UnRegister(SystemMsg.MSG_APPMOUSEUP, this);
            service.GetMessanger().UnRegister(CloudDiskMsg.MSG_REFCLOUDDISKFILE, this);
        }

        #endregion
    }
}
