/*
 * Lets a question editor attach one audio file, preview it in place and upload it, working on an
 * ObservableCollection<Filelist> supplied as the DataContext and shown by the myItem list. Picking
 * a file adds a local entry and hides the select button, and deleting the entry shows the button
 * again. Preview toggles an item's isPlayState and keeps one AudioPlayControl in the gdMedia grid,
 * closing the earlier one first. CloseAudio, ClosePlay and visibility changes stop playback.
 * Upload walks the generated item visuals to find each entry's progress bar and sends local files
 * synchronously, replacing their localpath with the server value. It returns null at the first
 * failure.
 */
namespace RalmeNix.Question.View.QuestionEditControl.ItemControl
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using Aiplayer.View;
    using RalmeNix.BusinessCommon;
    using RalmeNix.BusinessCommon.ServerConfig;
    using RalmeNix.CommonUIControl;
    using RalmeNix.GlobalLanguage;
    using RalmeNix.JsonModel.FileUpload;
    using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
    using RalmeNix.Question.Service;
    using RalmeNix.UIResources.Controls;
    using RalmeNix.UIResources.Enums;
    using RalmeNix.Utils;
    using MelroRex.LaunchUtils;
    using System.Collections.ObjectModel;
    using RalmeNix.BusinessCommon.ConstValue;
    using NorteTra.Aiplayer.Avcore;
    using MsgBoxService = RalmeNix.BusinessCommon.MsgBoxService;
    using Filelist = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Filelist;


    /// <summary>
    /// Interaction logic for VoiceTitleFileInfo.xaml
    /// </summary>
    public partial class VoiceTitleFileInfo : UserControl
    {
        #region 声明变量
        /// <summary>
        /// 媒体播放控件
        /// </summary>
        private AudioPlayControl _media;
        /// <summary>
        /// Grid inside the item template that currently hosts the player; its inherited DataContext
        /// is read as the playing Filelist, so the next preview or CloseAudio can close the player
        /// and reset that item.
        /// </summary>
        private Grid gdMedia;
        /// <summary>
        /// Progress bar of the entry Upload is currently sending; Upload sets it before each
        /// UpFileSync and OnDataProcess writes to it.
        /// </summary>
        private ProgressBar progressbar;
        #endregion


        #region 控件事件
        public VoiceTitleFileInfo()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Throttle step for OnDataProcess: the bar is updated only once the ratio passes number ×
        /// 10; Upload resets it to 1 before each file.
        /// </summary>
        int number = 1;

        /// <summary>
        /// 添加音频附件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Falls back to a fresh collection when DataContext isn't a Filelist collection; an
            // entry added to that fallback is not seen by the list.
            ObservableCollection<Filelist> fileCol = DataContext as ObservableCollection<Filelist> ?? new ObservableCollection<Filelist>();
            List<string> path = CommonDlgUtils.SelectFile(LanguageFactory.LanguageKeys.GlobalLanguage_AudioFile + "(*.mp3;*.aac;*.wma)|*.mp3;*.aac;*.wma", "",
                                                          -1, null, "", false);
            // The file dialog may change the process working directory; restoring it keeps later
            // relative paths resolving against SystemConstValue.CURRENT_PATH.
            Environment.CurrentDirectory = SystemConstValue.CURRENT_PATH;
            string url = string.Empty;
            // Only the first selected path is used; a cancelled dialog leaves url empty and
            // nothing changes.
            if (path.Any())
            {
                url = path[0];
            }
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            // TrimStart with an empty array trims white space, as TrimEnd does, so the
            // 50-character limit is checked on the trimmed name.
            string file = FileUtils.GetFileName(url).TrimStart(new char[] {}).TrimEnd();
            if (file.Length > 50)
            {
                MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Question_AttachmentName50Char"),
                                                    MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                                                    ShowModes.TopScreen);
                return;
            }
            if (DataContext != null)
            {
                var audiolist = new Filelist()
                                    {
                                        localpath = url,
                                        islocalfile = true,
                                        filename = FileHelper.GetFileName(url)
                                    };
                var filesource = new FileInfo(url);
                audiolist.size = filesource.Length.ToString(CultureInfo.InvariantCulture);
                // Flag "1" marks a file added from this picker; mainRTB_TextChanged checks it on
                // the first entry to decide whether to show txtTip.
                audiolist.fileSourceFlag = "1";
                audiolist.type = "9";
                fileCol.Add(audiolist);
                // Hiding the select button keeps the list to a single audio file; deleting the
                // entry makes it visible again.
                btnSelectFiles.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            var mes = MsgBoxService.MsgBoxService.ShowMsg(RalmeNix.Question.Language.LanguageFactory.LanguageKeys.msg_DeleteFile,
                                                          MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                                                          ShowModes.TopScreen);
            // Deletion goes ahead only after the user confirms with OK.
            if (mes == MsgResult.OK)
            {
                var list = DataContext as ObservableCollection<Filelist>;
                var btn = sender as AiButton;
                if (btn != null)
                {
                    // The delete button sits in the item template's Grid, and the ContentPresenter
                    // above that Grid holds the Filelist the row is bound to.
                    var g = btn.Parent as Grid;
                    {
                        var par = VisualTreeHelper.GetParent(g) as ContentPresenter;
                        if (par != null)
                        {
                            var model = par.Content as Filelist;
                            if (list != null)
                            {
                                list.Remove(model);
                                btnSelectFiles.Visibility = Visibility.Visible;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raised first on every preview click, before this control toggles playback, so hosts see
        /// clicks that start audio and clicks that stop it alike.
        /// </summary>
        public event MouseButtonEventHandler OnBtnPreviewVideoOrAudio;
        private void Preview_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (OnBtnPreviewVideoOrAudio != null)
            {
                OnBtnPreviewVideoOrAudio(sender, e);
            }
            var img = sender as AiIcon;
            if (img == null)
            {
                return;
            }

            var grd = (img.Parent as Grid);
            if (grd == null)
            {
                return;
            }
            var par = VisualTreeHelper.GetParent(grd) as ContentPresenter;
            if (par != null)
            {
                var model = par.Content as Filelist;
                #region 显示视频或者音频播放控件
                if (model != null)
                {
                    // Entries without a localpath cannot be played and are ignored.
                    if (!string.IsNullOrEmpty(model.localpath))
                    {
                        // A second click on a playing item turns it off: the player in gdMedia is
                        // closed and removed, and the method returns without starting a new one.
                        if (!model.isPlayState)
                        {
                            model.isPlayState = true;
                        }
                        else
                        {
                            model.isPlayState = false;
                            if (gdMedia != null)
                            {
                                if (gdMedia.Children.Count > 0)
                                {
                                    var control = gdMedia.Children[0] as AudioPlayControl;
                                    if (control != null)
                                    {
                                        control.ClosePlay();
                                    }
                                    gdMedia.Children.Clear();
                                }
                                return;
                            }
                        }
                        // Before this item starts, whatever gdMedia holds is stopped, and a
                        // different item still marked as playing has its flag cleared, so only one
                        // item shows as playing.
                        if (gdMedia != null)
                        {
                            var medName = gdMedia.DataContext as Filelist;
                            if (medName != null && medName.isPlayState)
                            {
                                if (medName.localpath != model.localpath)
                                {
                                    medName.isPlayState = false;
                                }
                            }
                            if (gdMedia.Children.Count > 0)
                            {
                                var control = gdMedia.Children[0] as AudioPlayControl;
                                if (control != null)
                                {
                                    control.ClosePlay();
                                }
                                gdMedia.Children.Clear();
                            }
                        }
                        _media = null;
                        // The player streams through the proxy configured for the add-in;
                        // localpath is a local path before upload and the server value after it,
                        // and ServerUriService turns it into a URI.
                        IWebProxy tmpproxy = BusinessFactory.GetInstance().GetProxyService().GetWebProxy(Service.ContextService.AddInDataCtx.Proxy);
                        var uri = ServerUriService.GetServerUriByRelativePathOrFileId(model.localpath, null);
                        AvErrorEnum fail;
                        _media = new AudioPlayControl(uri, out fail, tmpproxy);
                        // If the player reports an error, the item goes back to not playing and
                        // the error is shown, so the toggle matches what is on screen.
                        if (AudioVideoUtils.IsFaild(fail))
                        {
                            model.isPlayState = false;
                            AudioVideoUtils.ShowError(fail);
                            return;
                        }
                        // The player goes into the gdMediaControl grid of the clicked row, looked
                        // up by name from that row's grid.
                        var ct = grd.FindName("gdMediaControl") as Grid;
                        if (ct == null)
                        {
                            return;
                        }
                        // The player's own close button routes to CloseAudio, so the item's
                        // playing flag is reset as well.
                        _media.OnbtnAudioClose += new RoutedEventHandler(AudioButtonClose_OnClick);
                        DispatcherUtils.Invoke(() =>
                                                   {
                                                       _media.AudioVisible();
                                                   });
                        _media.HorizontalAlignment = HorizontalAlignment.Left;
                        ct.Children.Add(_media);
                        // Keeping the host grid lets the next click or CloseAudio find and close
                        // this player.
                        gdMedia = ct;
                    }
                }
                #endregion
            }
        }

        #region 关闭音频

        /// <summary>
        /// 关闭音频
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AudioButtonClose_OnClick(object sender, RoutedEventArgs e)
        {
            CloseAudio();
        }
        /// <summary>
        /// Stops the player held in gdMedia and clears the playing flag of the item bound there;
        /// nothing happens before the first preview, and repeated calls find an empty grid.
        /// </summary>
        public void CloseAudio()
        {
            if (gdMedia != null)
            {
                var medName = gdMedia.DataContext as Filelist;
                if (medName != null)
                {
                    if (medName.isPlayState)
                    {
                        medName.isPlayState = false;
                    }
                }

                if (gdMedia.Children.Count > 0)
                {
                    var control = gdMedia.Children[0] as AudioPlayControl;
                    if (control != null)
                    {
                        control.ClosePlay();
                    }
                    gdMedia.Children.Clear();
                }
            }
        }
        #endregion

        /// <summary>
        /// Stops only the most recently created player; unlike CloseAudio it leaves the item's
        /// isPlayState and the host grid as they are.
        /// </summary>
        public void ClosePlay()
        {
            if (_media != null)
            {
                _media.ClosePlay();
            }
        }

        public ObservableCollection<Filelist> UploadFiles()
        {
            return Upload();
        }
        /// <summary>
        /// Both overloads run the same upload; contentPath is not used.
        /// </summary>
        public ObservableCollection<Filelist> UploadFiles(string contentPath)
        {
            return Upload();
        }

        /// <summary>
        /// Uploads each local entry of myItem in order and returns null at the first failure, so
        /// entries before it keep their server path and later ones stay local. Entries already
        /// remote are skipped, and the DataContext collection is returned when every local file
        /// succeeds.
        /// </summary>
        private ObservableCollection<Filelist> Upload()
        {
            try
            {
                for (int i = 0; i < myItem.Items.Count; i++)
                {
                    var imgFile = myItem.Items[i] as Filelist;
                    if (imgFile != null && imgFile.islocalfile &&
                        !string.IsNullOrEmpty(imgFile.localpath))
                    {

                        var uploadService = BusinessFactory.GetInstance().GetUpLoadService();
                        string mgsContent = "";
                        FileUpRsp uploadRsp;

                        // Rows are reached through the template: the first child Border, its
                        // ItemsPresenter, then a StackPanel whose i-th child is the row for item
                        // i; a template of another shape makes the cast throw, which ends in the
                        // catch below.
                        var border = VisualTreeHelper.GetChild(myItem, 0) as Border;
                        var stackPanel = VisualTreeHelper.GetChild((ItemsPresenter)border.Child, 0) as StackPanel;
                        if (stackPanel != null)
                        {
                            var contentPresenter = stackPanel.Children[i] as ContentPresenter;
                            var grid = (Grid) VisualTreeHelper.GetChild(contentPresenter, 0);
                            // The row's first ProgressBar becomes the target for OnDataProcess
                            // while this file uploads.
                            foreach (object child in grid.Children)
                            {
                                if (child is ProgressBar)
                                {
                                    progressbar = child as ProgressBar;
                                    break;
                                }
                            }
                            // Resetting the step restarts progress throttling for each file.
                            number = 1;
                            uploadService.OnDataProcess = OnDataProcess;
                            if (uploadService.UpFileSync(
                                ServerUriService.HttpUploadPath, imgFile.localpath, out uploadRsp, false, true, false, false))
                            {
                                if (uploadRsp != null)
                                {
                                    // Result codes 0 and 1 both count as success, but any entry in
                                    // failFiles still fails the whole upload with its failReason.
                                    if (uploadRsp.serverResult.resultCode == 0 || uploadRsp.serverResult.resultCode == 1)
                                    {
                                        if (uploadRsp.failFiles != null && uploadRsp.failFiles.Count > 0)
                                        {
                                            Log.Write(Log.LogType.Error, LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed + "：" + uploadRsp.failReason, "", "");
                                            MsgBoxService.MsgBoxService.ShowPopupMsg(uploadRsp.failReason, LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                                            return null;
                                        }
                                        // succFiles is keyed by the file name; the entry switches
                                        // from its local path to the server value and is marked
                                        // remote, so a later Upload skips it.
                                        imgFile.localpath = uploadRsp.succFiles[FileHelper.GetFileName(imgFile.localpath)].ToString();
                                        imgFile.islocalfile = false;
                                        continue;
                                    }
                                    Log.Write(Log.LogType.Error, LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed + "：" + uploadRsp.failReason, "", "");
                                    MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_AudioUploadFailed, LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                                    return null;
                                }
                            }

                            // Reached when UpFileSync returns false or gives no response;
                            // mgsContent is still empty here, so the log carries only the generic
                            // message.
                            Log.Write(Log.LogType.Error, LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed + "：" + mgsContent, "", "");
                            MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_AudioUploadFailed, LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                            return null;
                        }
                    }
                }
                return myItem.DataContext as ObservableCollection<Filelist>;
            }
            catch (Exception)
            {

                // Any exception, such as a template of another shape or a name missing from
                // succFiles, shows a generic popup and leads to null.
                MsgBoxService.MsgBoxService.ShowPopupMsg(
                    LanguageFactory.LanguageKeys.GlobalLanguage_MediaFailed,
                    LanguageFactory.LanguageKeys.GlobalLanguage_NotUploadFile);
            }

            return null;
        }

        /// <summary>
        /// Upload callback whose ratio is compared with percent steps. Example: with number 1, a
        /// ratio of 8 is skipped, 12 updates the bar and sets number to 2, and the next update then
        /// needs more than 20; anything above 99 always updates, so the bar reaches its end.
        /// </summary>
        private void OnDataProcess(float ratio, long curentValue, long totalValue)
        {
            if (progressbar != null)
            {
                if ((this.number * 10 < ratio || ratio > 99))
                {
                    // SetValue goes through the bar's Dispatcher so the callback can come from any
                    // thread; the bar is made visible before its value is set.
                    progressbar.Dispatcher.Invoke(new Action<DependencyProperty, object>(progressbar.SetValue),
                                                  System.Windows.Threading.DispatcherPriority.Background,
                                                  new object[]
                                                      {
                                                          ProgressBar.VisibilityProperty,
                                                          Visibility.Visible
                                                      });

                    progressbar.Dispatcher.Invoke(new Action<DependencyProperty, object>(progressbar.SetValue),
                                                  System.Windows.Threading.DispatcherPriority.Background,
                                                  new object[]
                                                      {
                                                          ProgressBar.ValueProperty,
                                                          (double)ratio
                                                      });
                    // number rises by one per update, not to the current ratio, so after a jump
                    // from 12 to 45 the next calls keep updating until number × 10 catches up.
                    this.number++;
                }
            }
        }
        #endregion
        private void Button2_Click(object sender, RoutedEventArgs e)
        {
            // The result is discarded, so failures show up only through the popups inside Upload.
            UploadFiles();
        }

        private void FilesInfo_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any visibility change, hiding or showing, stops the current player.
            ClosePlay();
        }

        /// <summary>
        /// Hooks the editTitle rich-text editor found under the parent Grid; call it once the
        /// control sits in that Grid, and only once, since each call adds another handler.
        /// </summary>
        public void GetParentGrid()
        {
            var grid = this.Parent as Grid;
            if (grid == null)
            {
                return;
            }
            var rtb = VisualTreeUtils.GetChildObject<CommonUIControl.QuestionControl.RichTextEditorControl.RichTextEditor>(grid, "editTitle");
            if (rtb == null)
            {
                return;
            }
            rtb.mainRTB.TextChanged += mainRTB_TextChanged;
        }

        /// <summary>
        /// Shows txtTip the first time the title text changes while the first attachment came from
        /// the local picker; once it is shown, the early return keeps it visible.
        /// </summary>
        void mainRTB_TextChanged(object sender, TextChangedEventArgs e)
        {
            var fileCol = DataContext as ObservableCollection<Filelist>;
            if (txtTip.Visibility == Visibility.Visible)
            {
                return;
            }
            if (fileCol != null && fileCol.Count > 0)
            {
                if (fileCol[0].fileSourceFlag == "1")
                {
                    txtTip.Visibility = Visibility.Visible;//添加默认提示语
                }
            }
        }

        private void DisplayItemOpt_MouseLeave(object sender, MouseEventArgs e)
        {
            var btn = VisualTreeUtils.GetChildObject<Button>((Grid)sender, "btnDelete");
            if (btn != null)
            {
                // Hidden rather than Collapsed keeps the delete button's space, so the row layout
                // does not shift as the mouse enters and leaves.
                btn.Visibility = Visibility.Hidden;
            }
        }

        private void DisplayItemOpt_MouseMove(object sender, MouseEventArgs e)
        {
            var btn = VisualTreeUtils.GetChildObject<Button>((Grid)sender, "btnDelete");
            if (btn != null)
            {
                btn.Visibility = Visibility.Visible;
            }
        }
    }
}
