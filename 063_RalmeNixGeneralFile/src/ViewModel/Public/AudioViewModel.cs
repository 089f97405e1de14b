/*
 * Audio view model that turns a resource's location into a playable address and offers closing,
 * local download and save-as on top of the shared base class. SetResourceInfo has to run first. It
 * picks a stream address or a server address, may hide the close button, sets two flags from the
 * resource's extra info, and then passes the resource to the base. The later members use the
 * base's ResourceInfo and SaveAsTitle. PrepareDownLoad reports success at once. SaveAs saves
 * synchronously and then calls its callback.
 */
using System;
using System.Windows.Input;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.JsonModel.PrepareLesson;
using System.Windows;

namespace RalmeNix.GeneralFile.ViewModel.Public
{
    /// <summary>
    /// 远程播放多媒体
    /// </summary>
    [ResourceContract(TypeHot = HotType.ResourceGeneral, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.Editor)]
    // A file of this format as its openers ask for it: resource centre, cloud disks, teaching window, prepare logs, epub plug-ins, pushes, works, task results and the attachments of tasks, topics, mind maps, question notes and votes (019 names a library resource Video, whatever its format).
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.PlayerAssist)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.MyResource, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    public class AudioViewModel : PubViewModeBase, ILocalDownload
    {
        // Starts at the enum default, Visible. In this class only SetResourceInfo changes it, and
        // only to Collapsed, never back.
        private Visibility _closeButtonVisible;
        /// <summary>
        /// 关闭按钮的可见性
        /// </summary>
        public Visibility CloseButtonVisible
        {
            set
            {
                _closeButtonVisible = value;
                // Bindings to the close button's visibility update only through this notification.
                RaisePropertyChanged("CloseButtonVisible");
            }
            get
            {
                return _closeButtonVisible;
            }
        }

        // Created on the first read of CloseCommand, so every read returns the same command
        // instance.
        private ICommand _closeCommand;

        /// <summary>
        /// 是不是流文
        /// </summary>
        public bool IsStreamFile
        {
            // Copied from UriInfo.IsStream in SetResourceInfo; the private setter means no other
            // class can change it.
            get;
            private set;
        }

        /// <summary>
        /// 设置为不是备课日志中的资源
        /// </summary>
        public bool IsNonePrepareLog
        {
            // True only when SetResourceInfo finds the exact marker string in AddInfo.Reserve;
            // otherwise it is reset to false on each call.
            get;
            private set;
        }

        /// <summary>
        /// 设置L编辑器资源对象
        /// </summary>
        /// <param name="resourceInfo1"></param>
        public override void SetResourceInfo(ResourceInfo resourceInfo1)
        {
            // Stream resources get an address from GetStreamUri, built from the relative path and
            // file format with an empty file id. Every other resource passes its Uri to
            // GetServerUriByRelativePathOrFileId.
            if (resourceInfo1.UriInfo.IsStream)
            {
                //有可能为http
                Uri = ServerUriService.GetStreamUri(fileId: string.Empty, relativePath: resourceInfo1.UriInfo.Uri, type: resourceInfo1.TypeInfo.TypeFile);
            }
            else
            {
                //本地文件
                Uri = ServerUriService.GetServerUriByRelativePathOrFileId(resourceInfo1.UriInfo.Uri);
            }

            //如果是备课日志中的, 学生的信息, 那么不显示关闭按钮
            if (resourceInfo1.AddInfo != null && resourceInfo1.AddInfo.Reserve is TaskResultStuInfo)
            {
                // This step only collapses the button. A resource whose Reserve is not a
                // TaskResultStuInfo, or that has no AddInfo, leaves the current visibility
                // unchanged.
                CloseButtonVisible = Visibility.Collapsed;
            }

            // Taken from the same UriInfo.IsStream that chose the address branch above, so the
            // flag and Uri always agree.
            IsStreamFile = resourceInfo1.UriInfo.IsStream;

            //如果不是备课上的对象
            if (resourceInfo1.AddInfo != null 
                && "#AUDIO#NONEPREPARELOG".Equals(resourceInfo1.AddInfo.Reserve))
            {
                // string.Equals(object) is true only when Reserve is a string with exactly this
                // content. A null AddInfo, a null Reserve or any other object gives false.
                IsNonePrepareLog = true;
            }
            else
            {
                IsNonePrepareLog = false;
            }

            // The base call comes last, after Uri and both flags have been set.
            base.SetResourceInfo(resourceInfo1);
        }
        /// <summary>
        /// 关闭窗口命令
        /// </summary>
        public ICommand CloseCommand
        {
            // The command runs CloseCommand_Excute with no CanExecute check, so it is always
            // enabled.
            get { return _closeCommand ?? (_closeCommand = new RelayCommand(CloseCommand_Excute)); }
        }

        /// <summary>
        /// 关闭窗口触发
        /// </summary>
        private void CloseCommand_Excute()
        {
            // Needs ResourceInfo to be set already; nothing here checks for null.
            ResourceInfo.Close();
        }
        #region 下载到本地

        /// <summary>
        /// 音频可以下载到本地
        /// </summary>
        /// <returns></returns>
        public bool CanLocalDownload()
        {
            // Audio is always offered for local download, whatever the resource.
            return true;
        }


        public void PrepareDownLoad(Action<bool, ResourceInfo, string> prepareCompleted)
        {
            // No file work is done. It reports true with the current resource and the current
            // SaveAsTitle, and a null callback is ignored.
            if (prepareCompleted != null) prepareCompleted(true,ResourceInfo, SaveAsTitle);
        }

        #endregion
        /// <summary>
        /// 另存为
        /// </summary>
        /// <param name="saveAsTitle">另存为标题</param>
        /// <param name="shareRange"></param>
        /// <param name="saveAsCompleted">保存成功标记</param>
        
        public override void SaveAs(string saveAsTitle, string shareRange, Action<bool, ResourceInfo, string> saveAsCompleted = null)
        {
            // Stored before SaveSyn runs, because the title is not among SaveSyn's arguments.
            SaveAsTitle = saveAsTitle;
            // Runs synchronously with no file path, so no new local file is written for audio. The
            // true flag is in the same position where TextViewModel.SaveAs passes true to
            // SaveAsyn.
            bool result=SaveSyn(null, true, false, shareRange);
            // The callback is optional and receives the title argument, which is the same value
            // just stored in SaveAsTitle.
            if (saveAsCompleted != null) saveAsCompleted(result,ResourceInfo, saveAsTitle);
        }
    }
}
