/*
 * Edits the media attachments of a question. The DataContext is an
 * ObservableCollection<NoteFileList> shown by the items control myItem. Button_Click adds a chosen
 * local audio or video file to that collection, and btnDelete_Click removes the row whose button
 * was clicked. Clicking a row previews it: audio plays inline in that row's gdMediaControl grid
 * through the player tracked by gdMedia and _media, while video opens in an add-in dialog or the
 * teach-center player. UploadFiles sends each still-local file in order, feeds that row's
 * ProgressBar through OnDataProcess, and replaces localpath with the server value.
 */
namespace RalmeNix.Question.View.QuestionEditControl.ItemControl
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using AddinService.Enum.Resource;
    using AddinService.Enum.ResourceFlow;
    using AddinService.Enum.ResourcePlayer;
    using AddinService.Interface.BusinessFramework;
    using static AddinService.Interface.CoreService;
    using AddinService.Interface.TeachCenter;
    using NorteTra.Aiplayer.Avcore;
    using RalmeNix.Aiplayer.View;
    using RalmeNix.BusinessCommon;
    using RalmeNix.BusinessCommon.ConstValue;
    using RalmeNix.BusinessCommon.MsgBoxService;
    using RalmeNix.BusinessCommon.ServerConfig;
    using RalmeNix.CommonUIControl;
    using RalmeNix.Core;
    using RalmeNix.JsonModel.FileUpload;
    using static RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq;
    using RalmeNix.Question.Language;
    using RalmeNix.Question.Service;
    using RalmeNix.UIResources.Controls;
    using RalmeNix.UIResources.Enums;
    using RalmeNix.Utils;
    using MelroRex.LaunchUtils;
    
    
    /// <summary>
    /// NoteFileInfo.xaml 的交互逻辑
    /// </summary>
    public partial class NoteFileInfo : UserControl
    {
        /// <summary>
        /// The gdMediaControl grid of the row that hosts the current audio player. It stays null
        /// until AudioPlay first attaches a player. Its DataContext is read as the NoteFileList
        /// being played, so later calls can stop that player and clear that row's isPlayState.
        /// </summary>
        private Grid gdMedia;

        /// <summary> 媒体播放器 </summary>
        private AudioPlayControl _media;

        /// <summary> 进度条 </summary>
        private ProgressBar _progressbar;

        /// <summary> 计数 </summary>
        private int number = 1;

        /// <summary>
        /// NoteFileInfo
        /// </summary>
        public NoteFileInfo()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// UserControl_Loaded
        /// </summary>
        /// <param name="sender"> sender</param>
        /// <param name="e"> e</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Button_Click
        /// </summary>
        /// <param name="sender"> sender</param>
        /// <param name="e"> e</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            //获取附件上传上限个数
            int count = BusinessFactory.GetInstance().GetGlobalConfigService().AttachLimitNormalRes;
            var oc = DataContext as ObservableCollection<NoteFileList>;
            // The limit comes from global config. For example, with a limit of 3 and 3 items
            // already listed, the click ends here before any file dialog opens.
            if (oc != null && oc.Count >= count)
            {
                MsgBoxService.ShowPopupMsg(string.Format(LanguageFactory.LanguageKeys.Question_UploadFileMostThree, count), true);
                return;
            }

            // One filter string covers all accepted audio and video extensions. Only the first
            // selected path is used below.
            List<string> files = CommonDlgUtils.SelectFile(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AudioFile + "(*.mp3;*.aac;*.wma;*.avi;*.mp4;*.rm;*.rmvb;*.mkv;*.wmv;*.flv)|*.mp3;*.aac;*.wma;*.avi;*.mp4;*.rm;*.rmvb;*.mkv;*.wmv;*.flv");
            // Resets the process working directory after the file dialog, so later relative paths
            // resolve against the application path again.
            Environment.CurrentDirectory = SystemConstValue.CURRENT_PATH;
            string fileName = string.Empty;

            if (files.Any())
            {
                fileName = files[0];
            }

            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            // The trimmed name is limited to 50 characters. A 51-character name shows the prompt
            // and nothing is added.
            if (FileUtils.GetFileName(fileName).TrimStart().TrimEnd().Length > 50)
            {
                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("Question_AttachmentName50Char"), MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }

            if (DataContext != null)
            {
                // islocalfile marks the entry for Upload. localpath holds the full disk path until
                // a successful upload replaces it with the server value.
                var file = new NoteFileList
                {
                    localpath = fileName,
                    islocalfile = true,
                    filename = FileHelper.GetFileName(fileName),
                };

                // size is stored as the byte count from FileInfo.Length, written as a string.
                var info = new FileInfo(fileName);
                file.size = info.Length.ToString();
                var extension = FileHelper.GetFileExtNonePoint(fileName);
                if (!IsFileSize("file_maxlength", extension, FileHelper.GetFileSizeByMB(fileName)))
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.msg_file_maxlength, true);
                    return;
                }

                file.type = "14"; //云视频上传
                if (oc != null)
                {
                    oc.Add(file);
                }
            }
        }

        /// <summary>
        /// 是否支持该附件为音视频资源
        /// </summary>
        /// <param name="Key">BaseSetting中的Key</param>
        /// <param name="fileExtensions"> 附件扩展名 </param>
        /// <param name="size">文件大小</param>
        /// <returns>是否支持</returns>
        public bool IsFileSize(string Key, string fileExtensions, double size)
        {
            return true;
        }

        /// <summary>
        /// 鼠标按下
        /// </summary>
        /// <param name="sender">引发事件的对象</param>
        /// <param name="e">MouseEventArgs</param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is removed unless the user answers OK in the confirmation box.
            if (MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.msg_DeleteFile, MsgButton.OkCancel, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == MsgResult.OK)
            {
                var oc = DataContext as ObservableCollection<NoteFileList>;
                var fre = sender as FrameworkElement;
                if (fre != null)
                {
                    // The button's parent Grid is the root of the row template, and that Grid's
                    // visual parent is the ContentPresenter the items control generated. Its
                    // Content is the bound NoteFileList, so only that row's item is removed. If
                    // the template nesting differs, content is null and nothing happens.
                    var content = VisualTreeHelper.GetParent(fre.Parent as Grid) as ContentPresenter;
                    if (content != null)
                    {
                        var noteFileInfo = content.Content as NoteFileList;

                        if (oc != null)
                        {
                            oc.Remove(noteFileInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        ///  预览媒体文件
        /// </summary>
        public event MouseButtonEventHandler OnBtnPreviewVideoOrAudio;
        /// <summary>
        /// Preview_MouseLeftButtonDown
        /// </summary>
        /// <param name="sender">引发事件的对象</param>
        /// <param name="e">MouseEventArgs</param>
        private void Preview_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // External subscribers are raised first, before any built-in preview, even for rows
            // that have no path.
            if (OnBtnPreviewVideoOrAudio != null)
            {
                OnBtnPreviewVideoOrAudio(sender, e);
            }

            // Uses the same template path as delete: the clicked element's parent Grid, then its
            // ContentPresenter.
            var grid = (sender as FrameworkElement).Parent as Grid;

            if (grid == null)
            {
                return;
            }

            var content = VisualTreeHelper.GetParent(grid) as ContentPresenter;
            if (content != null)
            {

                var noteFileinfo = content.Content as NoteFileList;
                // Rows with no localpath cannot be previewed.
                if (noteFileinfo == null || string.IsNullOrEmpty(noteFileinfo.localpath))
                {
                    return;
                }

                // The media type is chosen from the file extension. Extensions that are neither
                // audio nor video fall through with no action.
                var media = FileHelper.GetMediaType(FileHelper.GetFileExtNonePoint(noteFileinfo.localpath));
                if (media == FileHelper.MediaType.Audio)
                {
                    // Audio plays inline inside this row's grid. Repeated clicks toggle it through
                    // isPlayState.
                    AudioPlay(noteFileinfo, grid);
                }
                else if (media == FileHelper.MediaType.Video) //视频
                {
                    //关闭音频
                    CloseAudioPlay();

                    //阅读界面视频
                    if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.ADDIN)
                    {
                        // In the ADDIN environment, video opens as a modal dialog owned by this
                        // control's window.
                        PlayerFactory.GetResourceLoader(noteFileinfo, ResourceEnvironment.ADDIN, ResourceShowType.INTERNAL_FORM, null, ResourceFlowEnum.haveAddin).ShowAsDialog(Window.GetWindow(this), ResourceJoint.attach, ResourceLevel.Resource);
                    }
                    else
                    {
                        // Outside the add-in, video is handed to the teach-center service and
                        // shown in an external form.
                        CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(noteFileinfo, ResourceShowType.EXTERNAL_FORM, null, ResourceJoint.attach);
                    }
                }
            }
        }

        /// <summary>
        /// AudioPlay
        /// </summary>
        /// <param name="file"> file</param>
        /// <param name="g"> g</param>
        public void AudioPlay(NoteFileList file, Grid g)
        {
            //读取音频资源
            AvErrorEnum avErrorEnum;
            // Toggle on the row's flag. A first click sets the flag and falls through to start
            // playback. A second click clears the flag, stops and removes whatever player gdMedia
            // holds, and returns.
            if (!file.isPlayState)//播放
            {
                file.isPlayState = true;
            }
            else
            {
                file.isPlayState = false;
                if (gdMedia != null)
                {
                    if (gdMedia.Children.Count > 0)
                    {
                        var oldPlay = gdMedia.Children[0] as AudioPlayControl;
                        if (oldPlay != null)
                        {
                            oldPlay.ClosePlay();
                        }
                        gdMedia.Children.Clear();
                    }
                    return;
                }
            }

            // Before a new player starts, the previous player is closed and removed. The previous
            // row's flag is cleared only if it is a different file; for the same file the flag was
            // just set to true above.
            if (gdMedia != null)
            {
                var info = gdMedia.DataContext as NoteFileList;
                if (info != null && info.isPlayState && info.localpath != file.localpath)
                {
                    info.isPlayState = false;
                }
                if (gdMedia.Children.Count > 0)
                {
                    var oldPlay = gdMedia.Children[0] as AudioPlayControl;
                    if (oldPlay != null)
                    {
                        oldPlay.ClosePlay();
                    }
                    gdMedia.Children.Clear();
                }
            }
            // The proxy comes from the add-in context and is passed to the player for fetching the
            // audio.
            IWebProxy proxy = BusinessFactory.GetInstance().GetProxyService().GetWebProxy(ContextService.AddInDataCtx.Proxy);
            _media = null;
            // localpath may be a local path or, after upload, a server-relative path or file id.
            // This call turns either into the URL the player opens.
            var url = ServerUriService.GetServerUriByRelativePathOrFileId(file.localpath);
            _media = new AudioPlayControl(url, out avErrorEnum, proxy, true);

            // When the player cannot be created, the flag is reset so the row does not stay marked
            // as playing, and the error is shown.
            if (AudioVideoUtils.IsFaild(avErrorEnum))
            {
                file.isPlayState = false;
                AudioVideoUtils.ShowError(avErrorEnum);
                return;
            }

            // FindName looks up the gdMediaControl element in the row template's name scope.
            // Without it the player is not shown.
            var mediaGrid = g.FindName("gdMediaControl") as Grid;
            if (mediaGrid == null)
            {
                return;
            }

            // Each new player gets its own close handler, which routes to CloseAudioPlay.
            _media.OnbtnAudioClose += this.AudioButtonClose_OnClick;
            // ShowAudioVisible reads _media, so it must run after _media has been assigned above.
            DispatcherUtils.Invoke(ShowAudioVisible);
            _media.HorizontalAlignment = HorizontalAlignment.Left;

            mediaGrid.Children.Add(_media);
            gdMedia = mediaGrid;//这里如果每个播放器都保持在同一个集合中，取这个DataContext还是不标准

        }

        /// <summary>
        /// 音视频播放界面中的关闭按钮事件
        /// </summary>
        /// <param name="sender">引发事件的对象</param>
        /// <param name="e">RoutedEventArgs</param>
        private void AudioButtonClose_OnClick(object sender, RoutedEventArgs e)
        {
            // The close button in the player follows the same path as stopping from video preview:
            // flag cleared, player closed and removed.
            CloseAudioPlay();
        }
        /// <summary>
        /// 关闭播放器
        /// </summary>
        public void CloseAudioPlay()
        {
            // Clears the playing row's flag first, then closes and removes the hosted player.
            // Nothing happens while no player has been attached.
            if (gdMedia != null)
            {
                var info = gdMedia.DataContext as NoteFileList;
                if (info != null && info.isPlayState)
                {
                    info.isPlayState = false;
                }
                if (gdMedia.Children.Count > 0)
                {
                    var oldPlay = gdMedia.Children[0] as AudioPlayControl;
                    // If the first child is not a player, the method returns and leaves the grid's
                    // children in place.
                    if (oldPlay == null)
                    {
                        return;
                    }
                    oldPlay.ClosePlay();
                    gdMedia.Children.Clear();
                }
            }
        }

        /// <summary>
        /// 切换标签时，关闭音频
        /// </summary>
        public void ClosePlay()
        {
            // Only stops the last created player. gdMedia, its children and the row flags are left
            // as they are, unlike in CloseAudioPlay.
            if (_media != null)
            {
                _media.ClosePlay();
            }
        }

        /// <summary>
        /// Upload
        /// </summary>
        /// <returns>上传文件</returns>
        public ObservableCollection<NoteFileList> UploadFiles()
        {
            // Returns the bound collection after all local files are uploaded, or null on the
            // first failure. Files uploaded before the failure keep their server paths.
            return this.Upload();
        }

        /// <summary>
        /// Upload
        /// </summary>
        /// <returns>上传文件</returns>
        private ObservableCollection<NoteFileList> Upload()
        {
            try
            {
                // Index i indexes both Items and the generated StackPanel's children. This relies
                // on the template being Border, then ItemsPresenter, then StackPanel, with one
                // ContentPresenter per item in the same order.
                for (int i = 0; i < myItem.Items.Count; i++)
                {
                    var info = myItem.Items[i] as NoteFileList;
                    // Entries already uploaded, or with no path, are skipped, so calling this
                    // again sends only the remaining local files.
                    if (!info.islocalfile || string.IsNullOrEmpty(info.localpath))
                    {
                        continue;
                    }

                    IUpLoadService upLoadService = BusinessFactory.GetInstance().GetUpLoadService();
                    string err = string.Empty;
                    FileUpRsp upRsp;

                    var Parent = VisualTreeHelper.GetChild(myItem, 0) as Border;
                    var stack = VisualTreeHelper.GetChild((ItemsPresenter)Parent.Child, 0) as StackPanel;
                    if (stack != null)
                    {
                        var presenter = stack.Children[i] as ContentPresenter;
                        var grid = VisualTreeHelper.GetChild(presenter, 0) as Grid;

                        //获取进度条
                        if (grid != null)
                        {
                            // The first ProgressBar in the row grid becomes the target for
                            // OnDataProcess during this file's upload.
                            foreach (var item in grid.Children)
                            {
                                if (item is ProgressBar)
                                {
                                    _progressbar = item as ProgressBar;
                                    break;
                                }
                            }
                        }
                    }

                    // Resets the throttle step so progress reporting starts again at 10% for each
                    // file.
                    number = 1;
                    upLoadService.OnDataProcess = OnDataProcess;
                    //调用上传资源接口上传
                    if (upLoadService.UpFileSync(ServerUriService.HttpUploadPath, info.localpath, out upRsp))
                    {
                        if (upRsp != null)
                        {
                            // Result codes 0 and 1 are both accepted. A non-empty failFiles list
                            // still counts as a failure.
                            if (upRsp.serverResult.resultCode == 0 || upRsp.serverResult.resultCode == 1)
                            {
                                if (upRsp.failFiles != null && upRsp.failFiles.Count > 0)
                                {
                                    MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Debug, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed + "：" + upRsp.failReason);
                                    MsgBoxService.ShowPopupMsg(upRsp.failReason, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                                    return null;
                                }
                                // succFiles is keyed by FileHelper.GetFileName of the local path.
                                // Its value replaces localpath, and islocalfile is cleared so this
                                // file is not sent again.
                                info.localpath = upRsp.succFiles[FileHelper.GetFileName(info.localpath)];
                                info.islocalfile = false;
                            }
                            else
                            {
                                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Debug, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed + "：" + upRsp.failReason);
                                MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AudioUploadFailed, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                                return null;
                            }
                        }
                        else
                        {
                            MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Debug, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed + "：" + err);
                            MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AudioUploadFailed, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                            return null;
                        }
                    }
                    else
                    {
                        MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Debug, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed + "：" + err);
                        MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AudioUploadFailed, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                        return null;
                    }
                }

                // Returns the same collection the control is bound to, with its items updated in
                // place.
                return this.myItem.DataContext as ObservableCollection<NoteFileList>;
            }
            catch (Exception)
            {
                // Any exception in the loop, including the visual tree lookups, ends here with a
                // message, and the method returns null.
                MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_MediaFailed, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_NotUploadFile, MessageImage.Information);
            }

            return null;
        }

        /// <summary>
        /// OnDataProcess
        /// </summary>
        /// <param name="ratio"> ratio</param>
        /// <param name="curentValue"> curentValue</param>
        /// <param name="totalValue"> totalValue</param>
        private void OnDataProcess(float ratio, long curentValue, long totalValue)
        {
            // The update is posted with Dispatcher.Invoke so the bar is set on its own UI thread,
            // whichever thread raises the callback.
            if (this._progressbar != null)
            {
                // Throttles updates to steps of roughly 10%. With number 1, ratio 12 updates and
                // number becomes 2; ratio 15 is skipped; ratio 21 updates. A jump from 5 to 55
                // advances number once per callback, and anything above 99 always updates.
                if (this.number * 10 < ratio || ratio > 99)
                {
                    this._progressbar.Dispatcher.Invoke(
                        new Action<DependencyProperty, object>(this._progressbar.SetValue),
                        System.Windows.Threading.DispatcherPriority.Background,
                        UIElement.VisibilityProperty,
                        Visibility.Visible);
                    this._progressbar.Dispatcher.Invoke(
                        new Action<DependencyProperty, object>(this._progressbar.SetValue),
                        System.Windows.Threading.DispatcherPriority.Background,
                        RangeBase.ValueProperty,
                        (double)ratio);
                    this.number++;
                }
            }
        }

        /// <summary>
        /// FilesInfo_OnIsVisibleChanged
        /// </summary>
        /// <param name="sender">Tab</param>
        /// <param name="e">RoutedEventArgs</param>
        private void FilesInfo_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Stops the last created audio player whenever the visibility changes, in either
            // direction.
            this.ClosePlay();
        }

        /// <summary>
        /// 鼠标移动离开item
        /// </summary>
        /// <param name="sender">引发事件的对象</param>
        /// <param name="e">MouseEventArgs</param>
        private void DisplayItemOpt_MouseLeave(object sender, MouseEventArgs e)
        {
            // The delete button is visible only while the pointer is over the row. The sender must
            // be the row Grid for this cast to succeed.
            var deleteButton = VisualTreeUtils.GetChildObject<Button>((Grid)sender, "btnDelete");
            if (deleteButton != null)
            {
                deleteButton.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 移动到item
        /// </summary>
        /// <param name="sender">引发事件的对象</param>
        /// <param name="e">MouseEventArgs</param>
        private void DisplayItemOpt_MouseMove(object sender, MouseEventArgs e)
        {
            var deleteButton = VisualTreeUtils.GetChildObject<Button>((Grid)sender, "btnDelete");
            if (deleteButton != null)
            {
                deleteButton.Visibility = Visibility.Visible;
            }
        }
        private void ShowAudioVisible()
        {
            // Called through DispatcherUtils from AudioPlay once _media holds the newly created
            // player.
            this._media.AudioVisible();
        }
    }
}
