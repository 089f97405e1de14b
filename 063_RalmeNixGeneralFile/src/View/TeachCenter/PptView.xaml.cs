/*
 * Shows a PowerPoint-format resource by handing a temp copy of the file to the office document
 * service instead of drawing it in WPF. SetViewModel copies the file, points the view model's Uri
 * at the copy and opens it with onEmployChange as the callback, which closes the resource once the
 * service reports a result. After Loaded the view follows two messages: a top-layer change
 * minimizes the document when another layer is on top, and page-turn requests are forwarded only
 * while this view is top. Active brings the document forward, Minimize and layer changes minimize
 * it, and Dispose unsubscribes and closes it. Because every service call keys on
 * _pptViewModel.Uri, SetViewModel must run before the other members.
 */
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.Resource;
using System;
using System.Linq;
using AddinService.Attributes.Resource;
using System.Windows;
using System.Windows.Controls;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using RalmeNix.GeneralFile.ViewModel.TeachCenter;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.Core;
using AddinService.Message;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.UIResources.Enums;
using AddinService.Enum.Business;
using AddinService.Interface.TeachCenter;
using System.Windows.Interop;
using FileUtils = MelroRex.LaunchUtils.FileUtils;
using DispatcherUtils = MelroRex.LaunchUtils.DispatcherUtils;
using RalmeNix.GeneralFile.Language;

namespace RalmeNix.GeneralFile.View.TeachCenter
{
    /// <summary>
    /// PptView.xaml 的交互逻辑
    /// </summary>
    // A file of this format as its openers ask for it: resource centre, cloud disks, teaching window, prepare logs, epub plug-ins, pushes, works, task results and the attachments of tasks, topics, mind maps, question notes and votes (019 names a library resource Video, whatever its format).
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PlayerAssist)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Ppt, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    [ResourceContract(TypeHot = HotType.LessonFormat, TypeFile = FormatType.ResourcePackageFormat, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.MyResource, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    public partial class PptView : UserControl, IResourceView, IWinFormHostable, IActive, IMinimize
    {
        private PptViewModel _pptViewModel;

        // Records whether desk teaching was on when the view was created, and stays false if no
        // teach-center service was found; onEmployChange compares it with the current state.
        private bool _openInDesk;
        // Set when the document callback arrives after the desk-teaching state has changed; the
        // next Active then closes the resource instead of activating the document.
        private bool _closed = false;
        // Tracks whether the document is minimized so that layer changes don't minimize it twice;
        // Active clears it.
        private bool _minimized = false;
        private IOfficeDocService _officeDocService;

        // Locks use the view instance itself, so reads and writes of IsThisTopMost are serialized
        // with any other lock taken on this object.
        private object SyncRoot
        {
            get
            {
                return this;
            }
        }

        public bool IsThisTopMost
        {
            get
            {
                lock (SyncRoot)
                {
                    return _isThisTopMost;
                }
            }
            private set
            {
                lock (SyncRoot)
                {
                    _isThisTopMost = value;
                }
            }
        }

        // Starts true, so page turns are honoured before the first top-layer message arrives.
        private bool _isThisTopMost = true;

        // Holds the callback that SetViewModel hands to OpenDoc; it is assigned once, in the
        // constructor.
        private Action<string, object, ReturnVal, bool> _onEmployChange;
        
        public PptView()
        {
            InitializeComponent();
            _officeDocService = BusinessFactory.GetInstance().GetOfficeDocService();
            _onEmployChange = onEmployChange;

            var teachCenter = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
            if (teachCenter != null)
            {
                _openInDesk = teachCenter.IsOnDeskTeach;
            }
        } 

        // An empty key means no layer is on top, so the document is minimized unless it already
        // is. Otherwise the view is top only when the key equals its own ExtendKey. Any other key
        // minimizes the document, with a flag telling the service whether that key contains "Ppt".
        // A key matching this view marks it top but does not restore it; only Active does that.
        private void TeachTopLayerChangedCallback(string topLayerKey)
        {
            if (string.IsNullOrEmpty(topLayerKey))
            {
                IsThisTopMost = false;
                if (!_minimized)
                {
                    DoMinimize();
                }
                return;
            }
            
            IsThisTopMost = topLayerKey == GetResourceKey();

            //当前资源不在最顶层时最小化ppt
            if (!IsThisTopMost && !_minimized)
            {
                DoMinimize(topLayerKey.Contains("Ppt"));
            }
        }

        // Both subscriptions are made on Loaded rather than in the constructor, and Dispose
        // removes them.
        private void PptView_OnLoaded(object sender, RoutedEventArgs e)
        {
            var messenger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messenger.Register(TeachLayerMsg.MSG_TOPLAYERCHANGED, (Action<string>)TeachTopLayerChangedCallback, this);
            messenger.Register(TeachCenterBookMsg.MSG_LAYERTURNPAGE, (Action<string>)TurnPage, this);
        }

        // Only "-1" and "1" move the slide; any other string, and every request while another
        // layer is on top, is ignored.
        private void TurnPage(string pageNo)
        {
            if(!IsThisTopMost)
                return;

            //前一个
            if (pageNo == "-1")
            {
                //上一页
                _officeDocService.ActiveDoc(_pptViewModel.Uri, ActiveOpr.ActOprPre);

            }
            else if (pageNo == "1")
            {
                //下一页
                _officeDocService.ActiveDoc(_pptViewModel.Uri, ActiveOpr.ActOprNext);
            }
        }
        #region IResourceView

        public bool IsWinFormHostable()
        {
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            // Input that is not a PptViewModel returns here with nothing opened.
            _pptViewModel = viewModel as PptViewModel;
            if (_pptViewModel == null)
                return;
            // The document is opened from a copy in the temp folder, e.g. "C:\a\Lesson.pptx"
            // becomes TEMP_DATA_PATH\Lesson_tmp<unique id>.pptx. Each open makes its own fresh copy.
            var tmpFile = FileUtils.GetFileNameNoneExt(_pptViewModel.Uri) + "_tmp" + Guid.NewGuid().ToString("N") +
                         FileUtils.GetFileExt(_pptViewModel.Uri);
            // The copy goes directly under TEMP_DATA_PATH, joined with a backslash.
            var tmpPath = RalmeNix.BusinessCommon.ConstValue.SystemConstValue.TEMP_DATA_PATH + "\\" + tmpFile;
            if (!FileUtils.Exists(tmpPath))
            {
                FileUtils.Copy(_pptViewModel.Uri, tmpPath);
            }
            // From here on the Uri names the temp copy, so every service call, the callback's path
            // check and CanPush's size check use the copy, never the original file.
            _pptViewModel.Uri = tmpPath;
            _officeDocService.OpenDoc(_pptViewModel.Uri, null, _onEmployChange, true);
        }

        // Ignores notifications for any other path. For this document it first stops watching it.
        // On Success it closes the resource, unless desk teaching changed since construction, in
        // which case it only sets _closed. On Fail it shows an error prompt and then closes. Any
        // other result only stops watching.
        void onEmployChange(string str, object o, ReturnVal isSuccess, bool isSameLastModify)
        {
            if (str == _pptViewModel.Uri)
            {
                _officeDocService.FreeWatchDoc(str);
                if (isSuccess == ReturnVal.Success)
                {
                    //正在切换到桌面教学
                    var teachCenter = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                    if (teachCenter != null && teachCenter.IsOnDeskTeach != _openInDesk)
                    {
                        _closed = true;
                        return;
                    }
                    // The close is queued through DispatcherUtils.BeginInvoke rather than run
                    // inline inside the service callback.
                    DispatcherUtils.BeginInvoke((Action) (() =>
                    {
                        _pptViewModel.Resource.Close();
                    }));
                }
                else if(isSuccess == ReturnVal.Fail)
                {
                    MsgBoxService.ShowMsg(RalmeNix.GeneralFile.Language.LanguageFactory.LanguageKeys.GeneralFile_OpenFileError,
                        GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    DispatcherUtils.BeginInvoke((Action)(() =>
                    {
                        _pptViewModel.Resource.Close();
                    }));
                }
            }
        }

        /// <summary>
        /// 获取UI实例对象
        /// </summary>
        /// <returns></returns>
        public UserControl GetUIObject()
        {
            return this;
        }

        private void OpenPpt(int imageIndex)
        {
        }

        // Asks the service to minimize the document, passing bAnotherPpt through, and then marks
        // it minimized.
        private void DoMinimize(bool bAnotherPpt = false)
        {
            _officeDocService.ActiveDoc(_pptViewModel.Uri, ActiveOpr.ActOprMini, bAnotherPpt);
            _minimized = true;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            var messenger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messenger.UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED, this);
            messenger.UnRegister(TeachCenterBookMsg.MSG_LAYERTURNPAGE, this);
            // The document is closed by its temp-copy path.
            _officeDocService.CloseDoc(_pptViewModel.Uri, true);
        }

        // Returns empty when no view model or resource is set, so the key never equals a non-empty
        // top-layer key.
        public string GetResourceKey()
        {
            if (_pptViewModel == null || _pptViewModel.Resource == null)
                return string.Empty;
            return _pptViewModel.Resource.ExtendKey;
        }

        // After onEmployChange has deferred a close, activation closes the resource and stops
        // watching the document instead of bringing it forward.
        public void Active(object reserve)
        {
            if (_closed)
            {
                _pptViewModel.Resource.Close();
                _officeDocService.FreeWatchDoc(_pptViewModel.Uri);
                return;
            }
            _officeDocService.ActiveDoc(_pptViewModel.Uri, ActiveOpr.Active);
            _minimized = false;
        }

        #endregion
        public void Minimize()
        {
            DoMinimize();
        }

        // Returns false for a PptType view model or an empty Id. Otherwise the push service judges
        // whether a "ppt" of the temp copy's size is supported, and only PushSupport.Ok counts.
        public bool CanPush
        {
            get
            {
                if (_pptViewModel.PptType)
                    return false;
                if (string.IsNullOrEmpty(_pptViewModel.Id))
                    return false;
                var resService = BusinessFactory.GetInstance().GetPushResourceService();
                var ret = resService.IsPadSupportFormat("ppt", FileUtils.GetFileSize(_pptViewModel.Uri));
                return ret == PushSupport.Ok;
            }
        }

        public PptViewModel ViewModel
        {
            get { return _pptViewModel; }
        }
    }
}
