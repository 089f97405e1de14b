/*
 * Shows a text-format resource through a TextViewModel. SetViewModel makes the view model the
 * DataContext and runs its LoadedCommand at once; input of any other type is ignored, leaving the
 * DataContext as it was. The view keeps no fields of its own, so Dispose has nothing to release,
 * and GetUIObject returns the control itself for the host to place.
 */
using AddinService.Enum.ResourcePlayer;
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
    // A file of this format as its openers ask for it: resource centre, cloud disks, teaching window, prepare logs, epub plug-ins, pushes, works, task results and the attachments of tasks, topics, mind maps, question notes and votes (019 names a library resource Video, whatever its format).
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.StudentText, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.StudentText, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.PlayerAssist)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.MyResource, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Text, UsageEnvironment = ResourceEnvironment.Prepare)]
    public partial class TextView : UserControl, IResourceView
    {
        // Only builds the XAML content; nothing is shown until SetViewModel supplies a view model.
        public TextView()
        {
            InitializeComponent();
        }

        // Empty, because the view holds no fields and so has nothing here to release.
        public void Dispose()
        {
        }

        // Returns false for every resource this view shows.
        public bool IsWinFormHostable()
        {
            return false;
        }

        // The DataContext is assigned before LoadedCommand runs, so the command works on a view
        // model already bound to this view.
        public void SetViewModel(object viewModel)
        {
            var vm = viewModel as TextViewModel;
            if (vm != null)
            {
                DataContext = vm;
                // The command runs here with a null parameter when the view model is set, not on
                // the WPF Loaded event, so the view may not be in the visual tree yet.
                vm.LoadedCommand.Execute(null);
            }
        }

        public UserControl GetUIObject()
        {
            // Returns this same control on every call.
            return this;
        }
    }
}
