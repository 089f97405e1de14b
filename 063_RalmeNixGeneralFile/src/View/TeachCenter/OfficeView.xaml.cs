/*
 * Opens an Office document for a resource and closes the resource once the document is finished
 * with. SetViewModel swaps the view model's path for a temporary copy and opens that copy through
 * the office document service, with onEmployChange as the callback. When the callback reports
 * success for that path, the resource is closed on the UI thread. If the teach center's desk-teach
 * mode has changed since the view was built, the close waits for the next Active call instead.
 * Otherwise Active brings the document window forward, and Dispose closes the document.
 */
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.Resource;
using AddinService.Attributes.Resource;
using System;
using System.Windows;
using System.Windows.Controls;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.TeachCenter;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.GeneralFile.Language;
using RalmeNix.GeneralFile.ViewModel.TeachCenter;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;

namespace RalmeNix.GeneralFile.View.TeachCenter
{
    /// <summary>
    /// OfficeView.xaml 的交互逻辑
    /// </summary>
    // A file of this format as its openers ask for it: resource centre, cloud disks, teaching window, prepare logs, epub plug-ins, pushes, works, task results and the attachments of tasks, topics, mind maps, question notes and votes (019 names a library resource Video, whatever its format).
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Word, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Word, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Word, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Word, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Excel, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Excel, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Excel, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Excel, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Word, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Word, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Excel, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Excel, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Word, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Word, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Excel, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Excel, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Word, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Excel, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Word, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Word, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Word, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Word, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Word, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Excel, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Excel, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Excel, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Excel, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Excel, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Word, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Word, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Excel, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Excel, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Word, UsageEnvironment = ResourceEnvironment.PlayerAssist)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Word, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Excel, UsageEnvironment = ResourceEnvironment.PlayerAssist)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Excel, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Word, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Word, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Excel, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Excel, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Word, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Excel, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.MyResource, TypeFile = FormatType.Word, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.MyResource, TypeFile = FormatType.Excel, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    public partial class OfficeView : IResourceView, IActive
    {
        // Set by SetViewModel. Active and Dispose use it without a null check, so an
        // OfficeViewModel must have been set before either is called.
        private OfficeViewModel _officeViewModel;
        private readonly IOfficeDocService _officeDocService;
        // Desk-teach mode as it was when the view was built; it stays false if no teach center
        // service is registered. The callback compares it with the current mode.
        private bool _openInDesk;
        /// <summary>
        /// 当前界面是否已经关闭
        /// </summary>
        private bool _closed;
        // Holds the callback passed to OpenDoc; it is bound once in the constructor.
        private readonly Action<string, object, ReturnVal, bool> _onEmployChange;
        // Binds the callback, gets the office document service and records the desk-teach mode
        // once. The mode is not read again until the callback runs.
        public OfficeView()
        {
            InitializeComponent();
            _onEmployChange = onEmployChange;
            _officeDocService = BusinessFactory.GetInstance().GetOfficeDocService();
            var srv = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
            if (srv != null)
            {
                _openInDesk = srv.IsOnDeskTeach;
            }
        }

        // If the callback marked the view closed, the deferred close happens here: the resource is
        // closed and the document watch released. Otherwise the document window is activated.
        public void Active(object reserve)
        {
            if (_closed)
            {
                // Nothing resets _closed, so both calls repeat on every later Active call.
                _officeViewModel.Resource.Close();
                _officeDocService.FreeWatchDoc(_officeViewModel.Uri);
            }
            else
            {
                _officeDocService.ActiveDoc(_officeViewModel.Uri, ActiveOpr.ActiveWindow);
            }
        }

        // Uses the temporary copy's path, since SetViewModel replaced Uri with it.
        public void Dispose()
        {
            _officeDocService.CloseDoc(_officeViewModel.Uri);
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        /// <summary>
        /// 设置关联的vm
        /// </summary>
        /// <param name="viewModel"></param>
        public void SetViewModel(object viewModel)
        {
            _officeViewModel = viewModel as OfficeViewModel;
            if (_officeViewModel == null)
            {
                return;
            }
            // The document opens from a copy named "<name>_tmp<unique id><ext>" in the temp data
            // folder, e.g. "a.pptx" becomes "a_tmp<unique id>.pptx". Each open makes its own fresh copy.
            var tempPptFile = FileUtils.GetFileNameNoneExt(_officeViewModel.Uri) + "_tmp" + Guid.NewGuid().ToString("N") + FileUtils.GetFileExt(_officeViewModel.Uri);
            var newPptFile = RalmeNix.BusinessCommon.ConstValue.SystemConstValue.TEMP_DATA_PATH + "\\" + tempPptFile;
            // Because the name holds a fresh id, this file normally does not exist yet. If it
            // does, it is opened as it is without copying.
            if (!FileUtils.Exists(newPptFile))
            {
                FileUtils.Copy(_officeViewModel.Uri, newPptFile);
            }
            // From here on Uri names the copy, so ActiveDoc, CloseDoc, FreeWatchDoc and the path
            // check in the callback all refer to the copy, not the source file.
            _officeViewModel.Uri = newPptFile;
            _officeDocService.OpenDoc(_officeViewModel.Uri,null,_onEmployChange);
        }

        // Callback from the office document service; events for any other path are ignored. For
        // this document the watch is released first, whatever the result. Success closes the
        // resource and Fail shows an error box. Any other result stops after the watch is
        // released.
        private void onEmployChange(string str, object o, ReturnVal isSuccess,bool isSameLastModify)
        {
            if (str == _officeViewModel.Uri)
            {
                //获取当前打开文件成功关闭监听
                _officeDocService.FreeWatchDoc(str);
                if (isSuccess == ReturnVal.Success)
                {
                    //当前界面如果被移除那么就直接关闭，如果依然处于设置的状态那么就什么也不做
                    var srv = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                    // Example: if the view was built while IsOnDeskTeach was true and it is now
                    // false, the view is only flagged and Active closes the resource later. If the
                    // service is gone, the check is skipped and the resource closes now.
                    if (srv != null && srv.IsOnDeskTeach != _openInDesk)//是否已经有变化
                    {
                        _closed = true;
                        return;
                    }
                    // The close is queued on the UI dispatcher rather than run inside the
                    // callback.
                    DispatcherUtils.BeginInvoke(() =>
                    {
                        _officeViewModel.Resource.Close();
                    });
                }
                else
                {
                    if(isSuccess==ReturnVal.Fail)
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GeneralFile_OpenFileError, MsgButton.OK);
                    }
                }
            }   
        }

        // Returns an empty string when no view model or resource is set. Otherwise it returns the
        // resource's own key, passing bRemote through.
        public string GetResourceKey(bool bRemote = false)
        {
            if (_officeViewModel == null || _officeViewModel.Resource == null)
            {
                return string.Empty;
            }
            return _officeViewModel.Resource.GetKey(bRemote);
        }

        // This overload of Active does nothing, so activating by resource type neither brings the
        // document forward nor closes it.
        public void Active(ResourceTypeInfo resourceTypeInfo)
        {
           
        }
    }
}
