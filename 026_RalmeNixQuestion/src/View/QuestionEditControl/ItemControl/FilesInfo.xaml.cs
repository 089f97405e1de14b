/*
 * Edits the audio attachments of a question, held in DataContext as an ObservableCollection of
 * Filelist entries. Picking a file adds a local entry, and a row's delete button removes one after
 * confirmation. Clicking a row's preview toggles an AudioPlayControl in that row's gdMediaControl
 * grid; gdMedia remembers that grid so a later start, close or toggle can stop the old player and
 * reset the previous entry's isPlayState. UploadFiles walks the rows in order, uploads each local
 * file synchronously while OnDataProcess drives that row's progress bar, and stores the server
 * path on success. The owning Questionlist arrives through Tag and receives the play-count
 * settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Media;
using NorteTra.Aiplayer.Avcore;
using RalmeNix.Aiplayer.View;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.UIResources.Enums;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.FileUpload;
using Filelist = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Filelist;
using Questionlist = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Questionlist;
using RalmeNix.Question.Service;
using RalmeNix.GlobalLanguage;
using RalmeNix.CommonUIControl;
using RalmeNix.BusinessCommon;
using RalmeNix.UIResources.Controls;
using QuestionLanguageFactory = RalmeNix.Question.Language.LanguageFactory;

namespace RalmeNix.Question.View.QuestionEditControl.ItemControl
{
    /// <summary>
    /// 试题附件控件
    /// </summary>
    public partial class FilesInfo
    {
        /// <summary>
        /// Grid of the row whose player was started last; null until the first successful preview,
        /// and read by CloseAudio and by the next preview to stop that player.
        /// </summary>
        private Grid gdMedia;
        /// <summary>
        /// Player created by the most recent preview; ClosePlay stops it without touching
        /// isPlayState or the hosting grid.
        /// </summary>
        AudioPlayControl _media;

        /// <summary>
        /// Progress bar of the row being uploaded, located anew for each file in Upload before
        /// OnDataProcess updates it.
        /// </summary>
        private ProgressBar progressbar;//进度条
        /// <summary>
        /// Throttle counter for progress updates, reset to 1 before each file upload; see
        /// OnDataProcess.
        /// </summary>
        private int number = 1;
        public FilesInfo()
        {
            InitializeComponent();
        }
        #region 事件

        /// <summary>
        /// 控件加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 选取文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            //取得数据源绑定类型
            var itemCollect = this.DataContext as ObservableCollection<Filelist>;
            //获取文件对话框
            var fileName = CommonDlgUtils.SelectFile(LanguageFactory.LanguageKeys.GlobalLanguage_AudioFile + "(*.mp3;*.aac;*.wma" + ")|*.mp3;*.aac;*.wma", "", -1, null);

            // Resets the process working directory to the application path after the dialog, in
            // case browsing changed it, so later relative paths resolve against the application
            // path.
            Environment.CurrentDirectory = SystemConstValue.CURRENT_PATH;

            //判断文件路径是否为空
            var url = string.Empty;
            // No selection yields an empty array or an empty first path; either way the method
            // returns without adding anything.
            if (fileName.Any())
            {
                url = fileName[0];
            }
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            //判断文件名称是否超过50个字
            if (FileUtils.GetFileName(url).TrimStart().TrimEnd().Length > 50)
            {
                // File names longer than 50 characters after trimming leading and trailing spaces
                // are refused with a prompt and are not added.
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Question_AttachmentName50Char"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            //检测值
            if (DataContext != null)
            {
                // New entries are flagged as local so that Upload later sends them and swaps
                // localpath for the server path.
                var item = new Filelist { localpath = url, islocalfile = true, filename = FileHelper.GetFileName(url) };
                var info = new FileInfo(url);
                // Size is the file length in bytes, stored as a decimal string; for example, a
                // 2048-byte file gives "2048".
                item.size = info.Length.ToString();
                item.type = "9";

                if (itemCollect != null)
                {
                    // Adding to the bound collection is enough to show the new row; nothing
                    // happens if DataContext is not an ObservableCollection of Filelist.
                    itemCollect.Add(item);
                }
            }
        }
        
        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is removed unless the user confirms with OK.
            var result = MsgBoxService.ShowMsg(QuestionLanguageFactory.LanguageKeys.msg_DeleteFile,
                 MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            if (result == MsgResult.OK)
            {
                var itemCollect = DataContext as ObservableCollection<Filelist>;
                Filelist entity;
                if (sender is AiButton)
                {
                    // Finds the row's data by walking up from the button to its parent Grid and
                    // then to the visual parent ContentPresenter, whose Content is the Filelist
                    // bound to that row.
                    var opttarget = ((AiButton)sender).Parent as Grid;
                    var pdata = VisualTreeHelper.GetParent(opttarget) as ContentPresenter;
                    if (pdata != null)
                    {
                        entity = pdata.Content as Filelist;
                        if (itemCollect != null)
                        {
                            itemCollect.Remove(entity);
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Raised at the start of every preview click, before the player is toggled, with the
        /// original mouse arguments.
        /// </summary>
        public event MouseButtonEventHandler OnBtnPreviewVideoOrAudio;
        /// <summary>
        /// 预览媒体文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Preview_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (OnBtnPreviewVideoOrAudio != null)
            {
                OnBtnPreviewVideoOrAudio(sender, e);
            }

            // The clicked element's parent Grid and that grid's ContentPresenter are used to reach
            // the row's Filelist; any other layout ends the method quietly.
            var opttarget = sender as FrameworkElement;
            if (opttarget != null)
            {
                var grid = opttarget.Parent as Grid; //grid
                if (grid == null)
                {
                    return;
                }

                var pdata = VisualTreeHelper.GetParent(grid) as ContentPresenter;
                if (pdata != null)
                {
                    var item = pdata.Content as Filelist;
                    // Entries without a localpath cannot be played and are ignored.
                    if (item != null && !string.IsNullOrEmpty(item.localpath))
                    {
                        // isPlayState works as a toggle: a first click marks the entry as playing
                        // and goes on to build a player, and a second click stops it.
                        if (!item.isPlayState)
                        {
                            item.isPlayState = true;
                        }
                        else
                        {
                            // Stopping closes whatever player sits in the last used media grid and
                            // clears that grid, then returns without starting a new one.
                            item.isPlayState = false;
                            if (gdMedia != null)
                            {
                                if (gdMedia.Children.Count > 0)
                                {
                                    var avp = gdMedia.Children[0] as AudioPlayControl;
                                    if (avp != null)
                                    {
                                        avp.ClosePlay();
                                    }
                                    gdMedia.Children.Clear();
                                }
                            }
                            return;
                        }
                        //控件容器存在子元素
                        if (gdMedia != null)
                        {
                            // The media grid's DataContext is read as the entry played last; if it
                            // is a different file and still marked playing, its flag is cleared so
                            // only one entry shows as playing.
                            var oldDataContext = gdMedia.DataContext as Filelist; //上一个点击修改对象
                            if (oldDataContext != null)
                            {
                                var isPlayState = oldDataContext.isPlayState; //上一个对象是否处于播放状态
                                if (isPlayState)
                                {
                                    if (oldDataContext.localpath != item.localpath)
                                    {
                                        oldDataContext.isPlayState = false;
                                    }
                                }
                            }

                            // Any existing player is closed and removed before the new one is
                            // built, so the grid holds at most one player.
                            if (gdMedia.Children.Count > 0)
                            {
                                var avp = gdMedia.Children[0] as AudioPlayControl;
                                if (avp != null)
                                {
                                    avp.ClosePlay();
                                }
                                gdMedia.Children.Clear();
                            }
                        }

                        _media = null;
                        var proxyavcore = BusinessFactory.GetInstance().GetProxyService().GetWebProxy(ContextService.AddInDataCtx.Proxy);
                        AvErrorEnum errorEnum;
                        var path = new Uri(item.localpath, UriKind.RelativeOrAbsolute);
                        // Absolute paths, such as a freshly picked local file, are played
                        // directly; relative paths, such as one returned by an upload, are
                        // prefixed with ServerUriService.ApacheUrl.
                        if (path.IsAbsoluteUri)
                        {
                            _media = new AudioPlayControl(item.localpath, out errorEnum, proxyavcore, true);
                        }
                        else
                        {
                            _media = new AudioPlayControl(ServerUriService.ApacheUrl + item.localpath, out errorEnum, proxyavcore, true);
                        }

                        // When the player reports an error, the entry is set back to not playing
                        // and the error is shown; nothing is added to the grid.
                        if (AudioVideoUtils.IsFaild(errorEnum))
                        {
                            item.isPlayState = false;
                            AudioVideoUtils.ShowError(errorEnum);
                            return;
                        }

                        // The player goes into the gdMediaControl grid found by name from the
                        // clicked row's grid.
                        var pGrid = grid.FindName("gdMediaControl") as Grid;
                        if (pGrid == null)
                        {
                            return;
                        }

                        // The player's own close button routes to CloseAudio, which also resets
                        // the entry's play state.
                        _media.OnbtnAudioClose += AudioButtonClose_OnClick;
                        DispatcherUtils.Invoke(
                            () =>
                            {
                                _media.AudioVisible();
                            });
                        _media.HorizontalAlignment = HorizontalAlignment.Left;
                        pGrid.Children.Add(_media);
                        // Remembered so that the next preview, a toggle-off or CloseAudio can find
                        // and stop this player.
                        gdMedia = pGrid;
                    }
                }
            }
        }
        /// <summary>
        /// 关闭audio
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AudioButtonClose_OnClick(object sender, RoutedEventArgs e)
        {
            CloseAudio();
        }

        /// <summary>
        /// 关闭音频
        /// </summary>
        public void CloseAudio()
        {
            // Clears the play flag of the last played entry, then closes and removes its player;
            // does nothing before any preview has run.
            if (gdMedia != null)
            {
                var oldDataContext = gdMedia.DataContext as Filelist;
                if (oldDataContext != null)
                {
                    var isPlayState = oldDataContext.isPlayState;
                    if (isPlayState)
                    {
                        oldDataContext.isPlayState = false;
                    }
                }

                if (gdMedia.Children.Count > 0)
                {
                    var avp = gdMedia.Children[0] as AudioPlayControl;
                    if (avp != null)
                    {
                        avp.ClosePlay();
                    }
                    gdMedia.Children.Clear();
                }
            }
        }

        /// <summary>
        /// Only stops the latest player; isPlayState and the media grid are left as they are.
        /// </summary>
        public void ClosePlay()
        {
            if (_media!=null)
            {
                _media.ClosePlay();
            }
        }

        /// <summary>
        /// Returns the bound collection with uploaded entries now holding server paths, or null if
        /// any upload fails or throws.
        /// </summary>
        public ObservableCollection<Filelist> UploadFiles()
        {
            return Upload("");
        }

        /// <summary>
        /// Upload progress callback; it sets the bar's visibility and value through the bar's
        /// Dispatcher at Background priority.
        /// </summary>
        private void OnDataProcess(float ratio, long curentValue, long totalValue)
        {
            if (progressbar != null)
            {
                // Updates only once ratio passes the next tenth, or above 99. With number 1, a
                // ratio of 5 is skipped and 12 updates it (number becomes 2); 18 is then skipped,
                // and 99.5 always updates.
                if (number * 10 < ratio || ratio > 99)
                {
                    progressbar.Dispatcher.Invoke(new Action<DependencyProperty, object>(progressbar.SetValue), System.Windows.Threading.DispatcherPriority.Background, UIElement.VisibilityProperty, Visibility.Visible);
                    progressbar.Dispatcher.Invoke(new Action<DependencyProperty, object>(progressbar.SetValue), System.Windows.Threading.DispatcherPriority.Background, RangeBase.ValueProperty, (double)ratio);
                    number++;
                }
            }
        }

        /// <summary>
        /// 上传附件
        /// </summary>
        /// <param name="content_path"></param>
        /// <returns></returns>
        private ObservableCollection<Filelist> Upload(string content_path)
        {
            ObservableCollection<Filelist> list;
            try
            {
                //多个文件上传
                for (var i = 0; i < this.myItem.Items.Count; i++)
                {
                    //得到数据源绑定对象
                    var file = myItem.Items[i] as Filelist;
                    // Only local entries with a path are uploaded; entries already holding a
                    // server path are skipped, so calling again does not resend them.
                    if (file != null && (file.islocalfile && !string.IsNullOrEmpty(file.localpath)))//本地文件
                    {
                        var fs = BusinessFactory.GetInstance().GetUpLoadService();
                        var errorinfo = "";
                        //进度条ProgressBar
                        var listBorder = VisualTreeHelper.GetChild(myItem, 0) as Border;//得到Border 容器
                        // Walks the ListBox template, from Border to ItemsPresenter, StackPanel
                        // and the ContentPresenter at the same index i, down to the row's Grid, to
                        // find that row's ProgressBar; this relies on the panel children matching
                        // Items by index.
                        if (listBorder != null)
                        {
                            var presenter = listBorder.Child as ItemsPresenter; ;
                            //得到panel容器
                            var panel = VisualTreeHelper.GetChild(presenter, 0) as StackPanel;
                            if (panel != null)
                            {
                                //得到contentPresenter容器
                                var contentPresenter = panel.Children[i] as ContentPresenter;
                                if (contentPresenter != null)
                                {
                                    var contentGrid = VisualTreeHelper.GetChild(contentPresenter, 0) as Grid;   //得到contentPresenter下面的容器如grid
                                    if (contentGrid != null)
                                    {
                                        foreach (var child in contentGrid.Children)
                                        {
                                            if (child is ProgressBar)
                                            {
                                                progressbar = child as ProgressBar;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Restarts throttling for each file, so its first update waits until ratio
                        // passes 10.
                        number = 1;
                        fs.OnDataProcess = OnDataProcess;
                        RalmeNix.JsonModel.FileUpload.FileUpRsp uploadProjo;
                        // Synchronous upload: this call blocks until the server answers, while
                        // OnDataProcess reports progress.
                        if (fs.UpFileSync(ServerUriService.HttpUploadPath, file.localpath, out uploadProjo))
                        {
                            if (uploadProjo != null)
                            {
                                // Result codes 0 and 1 both count as accepted; any other code
                                // falls through to the generic failure with the server's
                                // failReason logged.
                                if (uploadProjo.serverResult.resultCode == 0 || uploadProjo.serverResult.resultCode == 1)
                                {
                                    // A non-empty failFiles list stops the whole run at this file
                                    // and shows the server's reason; files uploaded earlier in the
                                    // loop keep their new server paths.
                                    if (uploadProjo.failFiles != null && uploadProjo.failFiles.Count > 0)
                                    {
                                        //失败
                                        Log.Write(Log.LogType.Fatal,
                                                  LanguageFactory.LanguageKeys.
                                                      GlobalLanguage_UploadingFileFailed + "：" +
                                                  uploadProjo.failReason);
                                        MsgBoxService.ShowPopupMsg(uploadProjo.failReason,
                                                                   LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                                        return null;
                                    }

                                    //成功
                                    file.localpath = uploadProjo.succFiles[FileHelper.GetFileName(file.localpath)];
                                    // The server path is looked up in succFiles by the local file
                                    // name; marking the entry non-local keeps later uploads from
                                    // sending it again.
                                    file.islocalfile = false;
                                    continue;
                                }
                                errorinfo = uploadProjo.failReason;
                            }

                        }

                        // Reached when the upload call returns false, the response is null, or the
                        // result code is not accepted; errorinfo stays empty unless a response
                        // carried a reason.
                        Log.Write(Log.LogType.Fatal,
                                  LanguageFactory.LanguageKeys.
                                      GlobalLanguage_UploadingFileFailed + "：" +
                                  errorinfo);
                        MsgBoxService.ShowPopupMsg(
                            LanguageFactory.LanguageKeys.GlobalLanguage_AudioUploadFailed,
                            LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                        // Stops at the first failed file and returns null, so the caller gets no
                        // list.
                        return null;
                    }
                }

                // Every local file uploaded, or none needed uploading; returns the list's bound
                // collection, whose entries were updated in place.
                return myItem.DataContext as ObservableCollection<Filelist>;
            }
            catch (Exception)
            {
                // Any exception during the walk or upload shows a warning and falls through to
                // return null.
                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_MediaFailed, LanguageFactory.LanguageKeys.GlobalLanguage_NotUploadFile, MessageImage.Warn);
            }
            list = null;
            return list;
        }

        private void Button2_Click(object sender, RoutedEventArgs e)
        {
            // Runs the same upload as UploadFiles and discards the result.
            this.UploadFiles();
        }

        /// <summary>
        /// 加载这个控件的时候停止播放对应当前控件的正在播放的媒体文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FilesInfo_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs on every visibility change, shown or hidden, and only stops the latest player.
            ClosePlay();
        }
        #region 样式事件
        /// <summary>
        /// 显示按钮是否可用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DisplayItemOpt_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hides the row's btnDelete when the pointer leaves the row grid.
            var button = VisualTreeUtils.GetChildObject<Button>(sender as Grid, "btnDelete");
            if (button != null)
            {
                button.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 显示按钮是否可用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DisplayItemOpt_MouseMove(object sender, MouseEventArgs e)
        {
            // Shows btnDelete while the pointer moves over the row grid, so delete appears only on
            // hover.
            var button = VisualTreeUtils.GetChildObject<Button>(sender as Grid, "btnDelete");
            if (button != null)
            {
                button.Visibility = Visibility.Visible;
            }
        }
        #endregion

        /// <summary>
        /// 控制列表播放的设置
        /// </summary>
        private void AiChkPlayCount_OnClick(object sender, RoutedEventArgs e)
        {
            // Without a Questionlist in Tag both play-count handlers do nothing.
            var question = Tag as Questionlist;
            if (question == null)
            {
                return;
            }
            //获取当前控件
            var check = sender as AiCheckBox;
            if (check == null)
            {
                return;
            }
            // Checking turns on the cycle setting with a count of "1" (default once); unchecking
            // turns it off and sets "0".
            if (check.IsChecked == true)
            {
                question.CycleNumSetting = true;
                question.cycleNum = "1"; //默认播放一遍
            }
            else
            {
                question.CycleNumSetting = false;
                question.cycleNum = "0";
            }
        }

        /// <summary>
        /// 设置播放的次数
        /// </summary>
        private void AiTxtCyclenum_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var question = Tag as Questionlist;
            if (question == null)
            {
                return;
            }
            //获取当前控件
            var txt = sender as TextBox;
            if (txt == null)
            {
                return;
            }
            // The text is copied into cycleNum as entered, on every change.
            question.cycleNum = txt.Text;
        }

    }
}
