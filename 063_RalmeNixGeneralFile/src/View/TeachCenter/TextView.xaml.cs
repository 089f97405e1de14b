using System.Windows;
using System.Windows.Controls;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using RalmeNix.Aiplayer.View;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.GeneralFile.ViewModel.Public;
using RalmeNix.GeneralFile.ViewModel.TeachCenter;
using RalmeNix.GlobalLanguage;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.UIResources.Enums;
using AddinService.Interface.Projection.Service;
using RalmeNix.BusinessCommon;
using MelroRex.LaunchUtils;
using Microsoft.Win32;
using AddinService.Message;
using System.Windows.Threading;
using RalmeNix.GeneralFile.Language;

namespace RalmeNix.GeneralFile.View.TeachCenter
{
    /// <summary>
    /// TextView.xaml 的交互逻辑
    /// </summary>
    public partial class TextView : UserControl, IResourceView
    {
        public TextView()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            var vm = viewModel as TextViewModel;
            if (vm != null)
            {
                // Non-TextViewModel arguments are ignored and the previous DataContext stays.
                DataContext = vm;
                vm.LoadedCommand.Execute(null);
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }
    }
}
