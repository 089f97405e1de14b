/*
 * Shows a set of pictures taken from a child task and lets the user step through them. The
 * constructor fills Pictures once. For a picture-answer task it takes only the first resource,
 * redirected to its type "4" attachment when one exists; otherwise it takes every resource whose
 * URL or format is an image. Each change of SelectIndex broadcasts the picture at that index
 * through the messenger on the dispatcher. That happens first when the index is set to 0 because a
 * picture was found, and later through the previous and next commands. PreviewCommand opens a
 * given file through the teach-center service.
 */
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.TeachTask;
using AddinService.Interface.TeachCenter;
using AddinService.Model.TeachTask;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace RalmeNix.ResourcePush.ViewModel.RatioViewModel
{
    /// <summary>
    /// 查看图片
    /// </summary>
    public class PictureShowViewModel : ViewModelBase
    {

        private ObservableCollection<TaskFileInfo> _pictures;
        private int _selectIndex = -1;
        private readonly TeachChildTaskInfo _childTaskInfo;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="childTaskInfo"></param>
        public PictureShowViewModel(TeachChildTaskInfo childTaskInfo)
        {
            _childTaskInfo = childTaskInfo;
            // With no task or no resources, the list stays empty and SelectIndex stays -1, so no
            // switch message is ever sent.
            if (_childTaskInfo == null || _childTaskInfo.Resources == null || CollectionUtils.IsEmpty(_childTaskInfo.Resources)) return;

            //图片答题只获取第一个图片
            if (_childTaskInfo.TeachTaskType == TeachTaskType.PictureAnswer)
            {
                //安全验证
                if (childTaskInfo.Resources == null || childTaskInfo.Resources.Count < 1) return;
                // Only the first resource is used, and it is modified in place by the conversion.
                var convertList = TaskResouceConvertToTaskFileInfo(childTaskInfo.Resources[0]);
                if (convertList == null) return;
                Pictures.Add(convertList);
            }
            else
            {
                foreach (var resource in _childTaskInfo.Resources)
                {
                    // A resource counts as a picture if either its URL or its format passes the
                    // image check.
                    if (FileUtils.IsImage(resource.FileUrl) || FileUtils.IsImage(resource.Format))
                    {
                        Pictures.Add(resource);
                    }
                }
            }
            if (CollectionUtils.IsNotEmpty(Pictures))
            {
                // Moving from -1 to 0 goes through the setter, which sends the switch message for
                // the first picture.
                SelectIndex = 0;
            }
        }

        /// <summary>
        /// 把资源转换为TaskFileInfo对象
        /// </summary>
        /// <param name="resource"></param>
        /// <returns></returns>
        private TaskFileInfo TaskResouceConvertToTaskFileInfo(TaskFileInfo resource)
        {
            if (resource == null) return null;
            // When an attachment of type "4" exists, its id, format, local path and stream flag
            // overwrite those of the passed resource, which is then returned. Without such an
            // attachment, the resource comes back unchanged.
            var attachMent = resource.AttachmentFileInfos.Find(p => p.type == "4");//附件，保留
            if (attachMent != null)
            {
                resource.FileId = attachMent.fileId;
                resource.Format = attachMent.format;
                resource.FileUrl = attachMent.localPath;
                // IsStream is true only when the attachment's flag is exactly "1"; null or any
                // other value gives false.
                resource.IsStream = attachMent.isStreamFile != null && attachMent.isStreamFile == "1";
            }
            return resource;
        }

        /// <summary>
        /// 当前图片索引
        /// </summary>
        public int SelectIndex
        {
            get
            {
                return _selectIndex;
            }
            set
            {
                // Assigning the current value does nothing, so no duplicate switch message is
                // sent.
                if (value == _selectIndex)
                {
                    return;
                }
                _selectIndex = value;
                RaisePropertyChanged("SelectIndex");
                // The lambda reads _selectIndex when it runs, not when it is queued. After two
                // quick changes, both queued calls therefore send the latest picture.
                DispatcherUtils.BeginInvoke(() => NotifySwitchResource(_selectIndex));
            }
        }

        /// <summary>
        /// 图片列表
        /// </summary>
        public ObservableCollection<TaskFileInfo> Pictures
        {
            get
            {
                return _pictures ?? (_pictures = new ObservableCollection<TaskFileInfo>());
            }
            set
            {
                _pictures = value;
                RaisePropertyChanged("Pictures");
            }
        }

        #region 按钮操作 向前
        /// <summary>
        /// 前一页
        /// </summary>
        private ICommand _previousCommand;

        /// <summary>
        /// 前一页
        /// </summary>
        public ICommand PreviousCommand
        {
            get { return _previousCommand ?? (_previousCommand = new RelayCommand(PreviousCommandExecute, PreviousCommandCanExecute)); }
        }

        /// <summary>
        /// PrevPageIndex命令可操作状态切换
        /// </summary>
        /// <returns></returns>
        private bool PreviousCommandCanExecute()
        {
            // Example: with three pictures, index 0 disables Previous and index 2 disables Next.
            return SelectIndex > 0 && Pictures.Count > 0;
        }

        /// <summary>
        /// 前一页命令执行
        /// </summary>
        private void PreviousCommandExecute()
        {
            SelectIndex--;
        }
        #endregion 按钮操作 向前

        #region 按钮操作 向后
        /// <summary>
        /// 向后
        /// </summary>
        private ICommand _nextCommand;

        /// <summary>
        /// 向后
        /// </summary>
        public ICommand NextCommand
        {
            get { return _nextCommand ?? (_nextCommand = new RelayCommand(NextCommandExecute, NextCommandCanExecute)); }
        }

        /// <summary>
        /// NextPageIndex命令可操作状态切换
        /// </summary>
        /// <returns></returns>
        private bool NextCommandCanExecute()
        {
            return Pictures.Count > 0 && SelectIndex < Pictures.Count - 1;
        }

        /// <summary>
        /// 后一页命令执行
        /// </summary>
        private void NextCommandExecute()
        {
            SelectIndex++;
        }

        #endregion 按钮操作 向后

        /// <summary>
        /// 预览Word Ppt
        /// </summary>
        private ICommand _previewCommand;

        public ICommand PreviewCommand
        {
            get { return _previewCommand ?? (_previewCommand = new RelayCommand<TaskFileInfo>(PreviewCommandExecute)); }
        }

        /// <summary>
        /// 预览Word Ppt
        /// </summary>
        /// <param name="fileInfo"></param>
        private void PreviewCommandExecute(TaskFileInfo fileInfo)
        {
            // The service is looked up on each call, and the file is opened in preview mode at
            // normal level.
            var teachService = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
            teachService.LoadMedia(fileInfo, ResourceShowType.Preview, null, ResourceJoint.TeachStandard, ResourceLevel.Normal);
        }
        /// <summary>
        /// 通知资源切换
        /// </summary>
        /// <param name="index"></param>
        private void NotifySwitchResource(int index)
        {
            // Rejects the initial -1 and any index past the end, which also covers an empty list.
            if (index < 0 || index > Pictures.Count - 1)
            {
                return;
            }
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(AddinService.Message.PushMsg.MSG_PUT_SwitchResource, Pictures[index]);
        }
    }
}
