/*
 * A WPF control that manages a list of attached audio and video files bound through its
 * DataContext as an ObservableCollection of Filelist entries. Users pick a local file, which is
 * checked against a configured count limit and a 50-character name limit, and can remove entries
 * after confirming. Clicking an entry plays audio inline inside that item's template or opens
 * video in a modal player dialog. UploadFiles sends every still-local entry to the server one at a
 * time, rewriting each entry's localpath to the server value. The fields gdMedia, _media,
 * progressbar and number carry state between the playback methods and the upload progress
 * callback.
 */
#region

using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessFramework;
using static AddinService.Interface.CoreService;
using AddinService.Model.Resource;
using NorteTra.Aiplayer.Avcore;
using RalmeNix.Aiplayer.View;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.CommonUIControl;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.FileUpload;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using RalmeNix.Question.Language;
using RalmeNix.Question.Service;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Button = System.Windows.Controls.Button;
using AiPlayer = RalmeNix.Aiplayer.View;
using ListBox = System.Windows.Controls.ListBox;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;
using ProgressBar = System.Windows.Controls.ProgressBar;
using Filelist = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Filelist;
using static RalmeNix.Question.Language.LanguageFactory;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
#endregion

namespace RalmeNix.Question.View.QuestionEditControl.ItemControl
{
    /// <summary>
    ///     Interaction logic for TitleFileInfo.xaml
    /// </summary>
    public partial class TitleFileInfo : UserControl
    {
        /// <summary>
        /// Grid that currently hosts the inline audio player; its DataContext is taken as the
        /// Filelist being played, so AudioPlay and CloseAudioPlay can reset that entry's
        /// isPlayState and remove the player from it.
        /// </summary>
        private Grid gdMedia;
        /// <summary>
        /// Most recently created audio player; ClosePlay stops it but does not remove it from its
        /// grid.
        /// </summary>
        private AiPlayer.AudioPlayControl _media;

        public TitleFileInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        ///     创建进度条
        /// </summary>
        private ProgressBar progressbar;

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        ///     上传文件操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The limit comes from global configuration and is compared with the current count, so
            // with a limit of 3 and three entries already listed a fourth pick is refused with a
            // message that has the limit formatted into it.
            int btnNum = BusinessFactory.GetInstance().GetGlobalConfigService().AttachLimitNormalRes;
            var dataSource = this.DataContext as ObservableCollection<Filelist>;
            // When DataContext is not a Filelist collection, the count check is skipped and the
            // later Add never happens, so the pick has no effect.
            if (dataSource != null && dataSource.Count >= btnNum)
            {
                MsgBoxService.ShowPopupMsg(string.Format(LanguageKeys.Question_UploadFileMostThree,btnNum) , true);
                return;
            }
            // The filter limits the dialog to the listed audio and video extensions; only the
            // first returned path is used.
            var strFiles = CommonDlgUtils.SelectFile(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AudioFile + "(*.mp3;*.aac;*.wma;*.avi;*.mp4;*.rm;*.rmvb;*.mkv;*.wmv;*.flv)|*.mp3;*.aac;*.wma;*.avi;*.mp4;*.rm;*.rmvb;*.mkv;*.wmv;*.flv"
                );
            // Resets the process working directory to the configured application path, which a
            // file dialog may have changed.
            Environment.CurrentDirectory = SystemConstValue.CURRENT_PATH;
            String strfilepath = String.Empty;
            if (strFiles.Any())
            {
                strfilepath = strFiles[0];
            }
            // Cancelling the dialog or getting an empty first path leaves the list unchanged.
            if (String.IsNullOrEmpty(strfilepath))
            {
                return;
            }
            // The file name is trimmed at both ends before its length is measured, so a
            // 51-character name is refused while surrounding spaces do not count.
            if(MelroRex.LaunchUtils.FileUtils.GetFileName(strfilepath).TrimStart().TrimEnd().Length > 50)
            {
                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("Question_AttachmentName50Char"),MsgButton.OK,GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            
            if (DataContext != null)
            {
                // New entries are marked local and keep their full disk path; Upload later
                // replaces localpath with the server value and clears islocalfile.
                var fileinfo = new Filelist()
                {
                    localpath = strfilepath,
                    islocalfile = true,
                    filename = FileHelper.GetFileName(strfilepath)
                };
                var fileInfo = new System.IO.FileInfo(strfilepath);
                // Size is stored as the byte length written as a culture-independent string.
                fileinfo.size = fileInfo.Length.ToString(System.Globalization.CultureInfo.InvariantCulture);
                // Every entry added here gets the type code "14".
                fileinfo.type = "14";
                if (dataSource != null)
                {
                    dataSource.Add(fileinfo);
                }
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is removed unless the user answers OK to the confirmation.
            if (MsgBoxService.ShowMsg(LanguageKeys.msg_DeleteFile, MsgButton.OkCancel, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == (MsgResult.OK))
            {
                var dataSource = this.DataContext as ObservableCollection<Filelist>;
                var btn = sender as AiButton;
                if (btn != null)
                {
                    // The bound entry is found by walking the visual tree: the button's parent
                    // Grid has the item's ContentPresenter as its visual parent, and that
                    // presenter's Content is the Filelist; if the template nests the button
                    // differently, the lookup yields null and nothing is removed.
                    var c = btn.Parent as Grid;
                    var contentPresenter = VisualTreeHelper.GetParent(c) as ContentPresenter;
                    if (contentPresenter != null)
                    {
                        var fileList = contentPresenter.Content as Filelist;
                        if (dataSource != null)
                        {
                            // Removal is by reference, so a null or unknown entry leaves the
                            // collection as it was.
                            dataSource.Remove(fileList);
                        }
                    }
                }
            }
        }

        /// <summary>
        ///  打开视频或音频
        /// </summary>
        public event MouseButtonEventHandler OnBtnPreviewVideoOrAudio;

        /// <summary>
        /// External subscribers are notified before any local playback handling, whatever the
        /// file's type.
        /// </summary>
        private void Preview_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (OnBtnPreviewVideoOrAudio != null)
            {
                OnBtnPreviewVideoOrAudio(sender, e);
            }
            var element = (sender as FrameworkElement).Parent as Grid;
            if (element == null)
            {
                return;
            }
            // Uses the same Grid-to-ContentPresenter walk as deletion to reach the clicked
            // Filelist.
            var contentPresenter = VisualTreeHelper.GetParent(element) as ContentPresenter;
            if (contentPresenter != null)
            {
                var file = contentPresenter.Content as Filelist;
                // Entries without a localpath are ignored; localpath holds either the local disk
                // path or, after upload, the server value.
                if (file != null && !String.IsNullOrEmpty(file.localpath))
                {
                    string strExt = FileHelper.GetFileExtNonePoint(file.localpath);
                    // The media type is decided by the extension of localpath, not of filename.
                    FileHelper.MediaType mediatype = FileHelper.GetMediaType(strExt);

                    if (mediatype == FileHelper.MediaType.Audio)
                    {
                        AudioPlay(file,element);
                    }
                    else if (mediatype == FileHelper.MediaType.Video)
                    {
                        // Inline audio is stopped before the video dialog opens, so both never
                        // play together.
                        CloseAudioPlay();
                        var uri = "";
                        var isStream = false;
                        // A non-empty streamPath selects stream playback, with the format type
                        // derived from the display name's extension; otherwise localpath is
                        // resolved as a relative server path or file id.
                        if (!string.IsNullOrEmpty(file.streamPath))
                        {
                            isStream = true;
                            var ext = FileHelper.GetFileExtNonePoint(file.filename);
                            var fileType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(ext);
                            uri = ServerUriService.GetStreamUri(null, file.streamPath, fileType);
                        }
                        else
                        {
                            uri = ServerUriService.GetServerUriByRelativePathOrFileId(file.localpath);
                        }
                        // Describes the video for the player: no id, the not-decrypted encryption
                        // state, player display, and type information taken from localpath's
                        // extension.
                        var resource = new ResourceInfo()
                        {
                            Id = null,
                            UriInfo = new ResourceUriInfo()
                            {
                                IsStream = isStream,
                                Uri = uri
                            },
                            EncryptInfo = new ResourceEncryptInfo()
                            {
                                EncryptState =
                                    ResourceEncryptStatus.GetNotDecryption()
                            },
                            ShowType = ResourceShowType.Player,
                            TypeInfo = new ResourceTypeInfo()
                            {
                                TypeHot = HotType.EduResource,
                                TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(strExt),
                                FileExtension = strExt,
                            },
                            Title = file.filename,
                            SubContentType = EnumUtils.EnumToString(SubContentTypeEnum.OthersQuestion),

                        };
                        // The loader is shown as a modal dialog owned by the window containing
                        // this control, on a single screen.
                        var resourceLoader =
                            PlayerFactory.GetResourceLoader(resource, ResourceEnvironment.Cache, ResourceShowType.None,
                                null, ResourceFlowEnum.FromQuestionOrOtherModuleFormat);
                        resourceLoader.ShowAsDialog(Window.GetWindow(this), ResourceJoint.SingleScreen);
                    }
                }
            }
        }

        /// <summary>
        /// Toggles inline audio for one entry. First click on file A sets A.isPlayState true, stops
        /// whatever player gdMedia holds, clears the previous file's flag if it is a different
        /// file, then builds a new player and puts it in A's gdMediaControl grid. A second click on
        /// A flips the flag back to false, closes the player in gdMedia and returns.
        /// </summary>
        public void AudioPlay(Filelist file,Grid g)
        {
            if (!file.isPlayState)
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
                        (gdMedia.Children[0] as AiPlayer.AudioPlayControl).ClosePlay();
                        gdMedia.Children.Clear();
                    }
                    return;
                }
            }
            AvErrorEnum error;
            IWebProxy proxy;
            if (gdMedia != null)
            {
                // The previously playing entry is found through gdMedia's DataContext; its flag is
                // cleared only when its path differs, because for the same file the flag was just
                // set above.
                var audiofile = gdMedia.DataContext as Filelist;
                if (audiofile != null && audiofile.isPlayState)
                {
                    if (audiofile.localpath != file.localpath)
                    {
                        audiofile.isPlayState = false;
                    }
                }
                if (gdMedia.Children.Count > 0)
                {
                    (gdMedia.Children[0] as AiPlayer.AudioPlayControl).ClosePlay();
                    gdMedia.Children.Clear();
                }
            }
                // The player receives a web proxy built from the proxy settings in the add-in
                // context.
                proxy = BusinessFactory.GetInstance().GetProxyService().GetWebProxy(ContextService.AddInDataCtx.Proxy);
            _media = null;

            var url = ServerUriService.GetServerUriByRelativePathOrFileId(file.localpath);
            // The player constructor reports failure through the out error; on failure the entry's
            // flag is reset, the error is shown and nothing is added to the view.
            _media = new AiPlayer.AudioPlayControl(url, out error, proxy, true);

            if (AudioVideoUtils.IsFaild(error))
            {
                file.isPlayState = false;
                AudioVideoUtils.ShowError(error);
                return;
            }
            // The target grid is looked up by name inside the clicked item's grid; if absent the
            // method returns with the player not shown and gdMedia unchanged.
            var showMedia = g.FindName("gdMediaControl") as Grid;
            if (showMedia == null)
            {
                return;
            }
            // Closing from the player's own close button goes through CloseAudioPlay, so the
            // entry's flag and the hosting grid are cleared as well.
            _media.OnbtnAudioClose += AudioButtonClose_OnClick;
            DispatcherUtils.Invoke(() => { _media.AudioVisible(); });
            _media.HorizontalAlignment = HorizontalAlignment.Left;
            showMedia.Children.Add(_media);
            // gdMedia is reassigned only after the player is in the tree, so it always points at a
            // grid that has held a player.
            gdMedia = showMedia;

        }

        private void AudioButtonClose_OnClick(object sender, RoutedEventArgs e)
        {
            CloseAudioPlay();
        }

        /// <summary>
        /// Resets the playing entry's flag and removes the player from gdMedia; gdMedia itself
        /// keeps its reference, so a later AudioPlay closes and clears the same grid again. If the
        /// first child is not an AudioPlayControl it returns without clearing.
        /// </summary>
        public void CloseAudioPlay()
        {
            if (gdMedia!=null)
            {
                var audio = gdMedia.DataContext as Filelist;
                if (audio != null && audio.isPlayState)
                {
                    audio.isPlayState = false;
                }
                if (gdMedia.Children.Count > 0)
                {
                    var playcontrol = gdMedia.Children[0] as AiPlayer.AudioPlayControl;
                    if (playcontrol == null)
                    {
                        return;
                    }
                    playcontrol.ClosePlay();
                    gdMedia.Children.Clear();
                }
            }
        }
        /// <summary>
        /// Stops only the latest player object; the hosting grid and the entry's isPlayState are
        /// left as they are.
        /// </summary>
        public void ClosePlay()
        {
            if (_media != null)
            {
                _media.ClosePlay();
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<Filelist> UploadFiles()
        {
            return Upload();
        }

        /// <summary>
        /// Walks myItem.Items by index and, for each entry still marked local, finds the generated
        /// item container at the same index inside the ItemsPresenter's StackPanel to reach its
        /// progress bar, then uploads synchronously. Any failure shows a popup and returns null,
        /// but entries uploaded before it keep their server paths and islocalfile false, so a
        /// repeated call sends only the remaining ones. If the template chain is not found, the
        /// entry is left local and the loop moves on.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<Filelist> Upload()
        {
            try
            {
                for (int i = 0; i < myItem.Items.Count; i++)
                {

                    var file = myItem.Items[i] as Filelist;
                    if (file != null && file.islocalfile && !string.IsNullOrEmpty(file.localpath))
                    {
                        IUpLoadService upLoad = BusinessFactory.GetInstance().GetUpLoadService();
                        var message = "";

                        // Expected tree: myItem's first visual child is a Border whose Child is
                        // the ItemsPresenter, and that presenter's first child is the StackPanel
                        // of item containers.
                        var border = VisualTreeHelper.GetChild(myItem, 0) as Border;
                        if (border != null)
                        {
                            var panel = VisualTreeHelper.GetChild((ItemsPresenter)border.Child, 0) as StackPanel;
                            if (panel != null)
                            {
                                //创建进度条
                                Grid ocl =
                                 (Grid)VisualTreeHelper.GetChild(panel.Children[i] as ContentPresenter, 0);
                                // The first ProgressBar in the item's grid is stored in the field
                                // so OnDataProcess updates the bar of the file being uploaded.
                                foreach (var child in ocl.Children)
                                {
                                    if (child is ProgressBar)
                                    {
                                        progressbar = child as ProgressBar;
                                        break;
                                    }
                                }

                                // The progress throttle restarts for each file, and the callback
                                // is attached before the blocking upload call.
                                number = 1;
                                upLoad.OnDataProcess = OnDataProcess;
                                FileUpRsp uploadResult;
                                if (upLoad.UpFileSync(ServerUriService.HttpUploadPath,file.localpath,out uploadResult))
                                {
                                    if (uploadResult != null)
                                    {
                                        // Result codes 0 and 1 both count as success; even then, a
                                        // non-empty failFiles aborts with the server's failReason
                                        // shown.
                                        if (uploadResult.serverResult.resultCode == 0 || uploadResult.serverResult.resultCode == 1)
                                        {
                                            if (uploadResult.failFiles != null && uploadResult.failFiles.Count > 0)
                                            {
                                                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Application,GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed + "："+uploadResult.failReason,"");
                                                MsgBoxService.ShowPopupMsg(uploadResult.failReason, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                                                return null;
                                            }

                                            // succFiles is indexed by the local file's name and
                                            // its value becomes the new localpath; any exception
                                            // raised here or elsewhere in the loop ends in the
                                            // catch block below.
                                            file.localpath = uploadResult.succFiles[FileHelper.GetFileName(file.localpath)];
                                            file.islocalfile = false;
                                        }
                                        else
                                        {
                                            MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Application,
                                                GlobalLanguage.LanguageFactory.LanguageKeys.
                                                GlobalLanguage_UploadingFileFailed + "：" +
                                                uploadResult.failReason, "");
                                            MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AudioUploadFailed,GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                                            return null;
                                        }
                                    }
                                    else
                                    {
                                        MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Application,
                                                GlobalLanguage.LanguageFactory.LanguageKeys.
                                                GlobalLanguage_UploadingFileFailed + "：" +
                                                message, "");
                                        MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AudioUploadFailed, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                                        return null;
                                    }

                                }
                                else
                                {
                                    MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Application,
                                                GlobalLanguage.LanguageFactory.LanguageKeys.
                                                GlobalLanguage_UploadingFileFailed + "：" +
                                                message, "");
                                    MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AudioUploadFailed, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                                    return null;
                                }
                            }
                        }
                    }
                }
                // On success the collection is read from myItem.DataContext rather than from this
                // control's DataContext.
                return myItem.DataContext as ObservableCollection<Filelist>;
            }
            catch (Exception)
            {
                // After an exception a popup is shown and the method falls through to return null.
                MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_MediaFailed, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_NotUploadFile);
            }
            return null;
        }

        /// <summary>
        /// Throttle step for progress updates, reset to 1 before each file; each update raises it
        /// by one.
        /// </summary>
        int number = 1;
        /// <summary>
        ///  显示文件上传的进度状态
        /// </summary>
        /// <param name="ratio"></param>
        /// <param name="curentValue"></param>
        /// <param name="totalValue"></param>
        private void OnDataProcess(float ratio, long curentValue, long totalValue)
        {
            // Updates the bar only when ratio passes number*10 or exceeds 99: with ratios 5, 12,
            // 15, 21 the bar is set at 12 (number becomes 2) and at 21 (number becomes 3), while 5
            // and 15 are skipped.
            if (progressbar != null)
            {
                if ((number * 10) < ratio || ratio > 99)
                {
                    // Both setters run through the bar's Dispatcher at Background priority and
                    // block until done; the bar is made visible before its value is set.
                    progressbar.Dispatcher.Invoke(new Action<DependencyProperty, object>
                        (progressbar.SetValue),
                        DispatcherPriority.Background,
                        UIElement.VisibilityProperty, Visibility.Visible);
                    progressbar.Dispatcher.Invoke(new Action<DependencyProperty, object>
                            (progressbar.SetValue),
                            DispatcherPriority.Background,
                            ProgressBar.ValueProperty, (double)ratio);
                    number++;
                }
            }
        }

        /// <summary>
        /// Any change of visibility, shown or hidden, stops the latest audio player.
        /// </summary>
        private void FilesInfo_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ClosePlay();
        }

        /// <summary>
        /// sender must be the item's Grid; its child named btnDelete is hidden when the pointer
        /// leaves, and shown again by the MouseMove handler below.
        /// </summary>
        private void DisplayItemOpt_MouseLeave(object sender, MouseEventArgs e)
        {
            var btn = MelroRex.LaunchUtils.VisualTreeUtils.GetChildObject<Button>((Grid)sender, "btnDelete");
            if (btn != null)
                btn.Visibility = Visibility.Hidden;
        }

        private void DisplayItemOpt_MouseMove(object sender, MouseEventArgs e)
        {
            var btn = MelroRex.LaunchUtils.VisualTreeUtils.GetChildObject<Button>((Grid)sender, "btnDelete");
            if (btn != null)
                btn.Visibility = Visibility.Visible;

        }

    }
}
