/*
 * Lays out the pictures of a photo-projection resource in a grid that fits the current view.
 * SetResourceInfo keeps the resource and registers Close as the handler for the
 * MSG_PHOTOPROJECTION_CLOSE message; Closing removes that registration, so the two calls bracket
 * the handler's lifetime. UpdateSources takes explicit URLs, or the string list held in the
 * resource's AddInfo.Reserve, and works out a cell size from ViewSize and the URL count. It then
 * refills PictureInfos. OpenPictureCommand hands the full URI list, positioned at the clicked
 * picture, to a PictureViewer loaded through the teach-center service. SetResourceInfo and
 * ViewSize must both be set before UpdateSources relies on them.
 */
using AddinService.Enum.Resource;
using AddinService.Attributes.Resource;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using AddinService.Interface.Resource.Panel;
using RalmeNix.Core;
using RalmeNix.CustomControls.Picture;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;
using static AddinService.Interface.CoreService;
using AddinService.Enum.ResourcePlayer;
using System.Windows;
using System.Windows.Input;
using AddinService.Model;
using AddinService.EventHandler.Resource;
using AddinService.Interface.Resource.Other;
using RalmeNix.BusinessCommon;
using AddinService.Model.BusinessModel;
using AddinService.Message;
using AddinService.Interface.ResourcePlayer.Base;
using System.Windows.Controls;
using AddinService.Interface.TeachCenter;

namespace RalmeNix.GeneralFile.ViewModel.TeachCenter
{
    /// <summary>
    /// 拍照投屏Viewmodel
    /// </summary>
    [AddinService.Attributes.Resource.ResourceContract(TypeHot = AddinService.Enum.Resource.HotType.PROJECT_PHOTOPROJECTION, TypeFile = AddinService.Enum.Resource.FormatType.File, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = AddinService.Enum.Resource.ResourceShowType.PlayControl)]
    public class PhotoProjectionViewModel : ViewModelBase, IResourceViewModel, IResourceClose
    {
        #region 成员变量

        /// <summary>
        /// Cell width in pixels. It starts at 200 and is replaced by UpdateSources according to the
        /// picture count.
        /// </summary>
        private int _picMaxWidth = 200;
        private int _picMaxHeight = 200;
        private Size _viewSize;
        /// <summary>
        /// Bound picture list. UpdateSources clears and refills this same instance rather than
        /// replacing it, so bindings to it stay attached.
        /// </summary>
        private ObservableCollection<PictureInfo> _pictureInfos = new ObservableCollection<PictureInfo>();

        #endregion

        #region 属性

        public int PicMaxWidth
        {
            get { return _picMaxWidth; }
            set
            {
                _picMaxWidth = value;
                RaisePropertyChanged("PicMaxWidth");
            }
        }

        public int PicMaxHeight
        {
            get { return _picMaxHeight; }
            set
            {
                _picMaxHeight = value;
                RaisePropertyChanged("PicMaxHeight");
            }
        }

        /// <summary>
        /// View当前大小
        /// </summary>
        public Size ViewSize
        {
            // The view supplies its size here. Setting it raises no change notification; it is
            // read only when UpdateSources computes the cell size.
            get { return _viewSize; }
            set { _viewSize = value; }
        }

        /// <summary>
        /// 图片列表
        /// </summary>
        public ObservableCollection<PictureInfo> PictureInfos
        {
            get { return _pictureInfos; }
            set { _pictureInfos = value; }
        }

        #endregion

        #region 命令

        private ICommand _openPictureCommand;

        public ICommand OpenPictureCommand
        {
            // The RelayCommand is created on first read and reused on every later read.
            get { return _openPictureCommand ?? (_openPictureCommand = new RelayCommand<Object>(OpenPictureCommand_Execute)); }
        }

        /// <summary>
        /// Expects the clicked picture's URI as a string. A non-string or empty argument, or an
        /// empty picture list, returns without opening anything.
        /// </summary>
        private void OpenPictureCommand_Execute(object obj)
        {
            var select = obj as string;
            if (string.IsNullOrEmpty(select) || CollectionUtils.IsEmpty(PictureInfos))
            {
                return;
            }
            // Stays 0 when no picture matches. Because the loop does not break, the last picture
            // with an equal URI wins when URIs repeat.
            int index = 0;
            List<string> uriList = new List<string>();
            for (int i = 0; i < PictureInfos.Count; i++)
            {
                if (Equals(PictureInfos[i].PictureUri, select))
                {
                    index = i;
                }
                // Every URI is collected in list order, so the viewer can page through all
                // pictures, not only the clicked one.
                uriList.Add(PictureInfos[i].PictureUri);
            }

            var viewer = new PictureViewer()
            {
                Index = index,
                ItemSource = uriList.ToObservableCollection()
            };
            // When the teach-center service cannot be obtained, the viewer is built but never
            // shown.
            var sev = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
            if (sev != null)
            {
                sev.LoadMedia(viewer, null, ResourceJoint.TeachCenter, "查看拍照投屏图片", ResourceLevel.Normal);
            }
        }

        #endregion

        #region 关闭处理相关

        /// <summary>
        /// Runs as the MSG_PHOTOPROJECTION_CLOSE handler and forwards the close to the stored
        /// resource. It does nothing before SetResourceInfo has stored one.
        /// </summary>
        public void Close()
        {
            if (_resourceInfo != null)
            {
                _resourceInfo.Close();
            }
        }
        #endregion

        /// <summary>
        /// 更新图片资源列表
        /// </summary>
        /// <param name="urls"></param>
        public void UpdateSources(List<string> urls)
        {
            // A null argument means "use the resource's own list". That path dereferences
            // _resourceInfo and its AddInfo, so SetResourceInfo must have run first. When Reserve
            // is not a List<string>, or is an empty one, the method returns with PictureInfos
            // untouched.
            if (urls == null)
            {
                if (_resourceInfo.AddInfo.Reserve is List<string>)
                {
                    urls = _resourceInfo.AddInfo.Reserve as List<String>;
                    if (urls.Count == 0)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            // Cell size by count. Example with a 1000×600 view: 1 URL gives 960×560; 2 URLs give
            // 470×560, side by side; 3 or more give 470×270 in a two-by-two layout. An explicitly
            // passed empty list matches no branch, so the sizes stay and the list below is merely
            // cleared.
            if (urls.Count == 1)
            {
                PicMaxWidth = (int)ViewSize.Width - 40;
                PicMaxHeight = (int)ViewSize.Height - 40;
            }
            if (urls.Count == 2)
            {
                PicMaxWidth = (int)((ViewSize.Width - 60) / 2);
                PicMaxHeight = (int)ViewSize.Height - 40;
            }
            if (urls.Count > 2)
            {
                PicMaxWidth = (int)((ViewSize.Width - 60) / 2);
                PicMaxHeight = (int)((ViewSize.Height - 60) / 2);
            }
            // Clearing after the sizes are set lets each new entry pick up the fresh PicMaxHeight
            // as its DecodeHeight.
            PictureInfos.Clear();
            foreach (var url in urls)
            {
                // PictureUri is the url passed through
                // ServerUriService.GetServerUriByRelativePathOrFileId. Md5Code is computed from
                // the unconverted url, so the same relative path gives the same code whatever
                // server address it resolves to.
                PictureInfos.Add(new PictureInfo
                {
                    PictureUri = BusinessCommon.ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId(url),
                    HasDownloaded = false,
                    Md5Code = StringUtils.ToMD5(url),
                    DecodeHeight = PicMaxHeight,
                });
            }
        }

        AddinService.Model.Resource.ResourceInfo _resourceInfo;
        /// <summary>
        /// Each call stores the resource and registers Close with this instance as the recipient.
        /// Closing unregisters by the same message and recipient.
        /// </summary>
        public void SetResourceInfo(AddinService.Model.Resource.ResourceInfo resourceInfo)
        {
            _resourceInfo = resourceInfo;
            CoreFactory.GetInstance().GetMessangerService()
               .GetMessanger()
               .Register(ResourcePlayerMsg.MSG_PHOTOPROJECTION_CLOSE, new Action(Close), this);
        }

        public bool IsNeedDownload()
        {
            // Returns true unconditionally.
            return true;
        }
        /// <summary>
        /// 执行关闭操作
        /// </summary>
        public event CloseEventHandler CloseEvent;
        /// <summary>
        /// Only drops the message registration. It never sets e.Cancel, so closing always proceeds.
        /// </summary>
        public void Closing(object sender, CancelEventArgs e)
        {
            CoreFactory.GetInstance().GetMessangerService()
                 .GetMessanger()
                 .UnRegister(ResourcePlayerMsg.MSG_PHOTOPROJECTION_CLOSE, this);
        }
    }

}
