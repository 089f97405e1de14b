/*
 * Shows a question's note files and opens one when its icon is clicked. A click first checks
 * through DownLoadQuestion that the owning question is available locally, and aborts if it is not.
 * The clicked NoteFileList is then wrapped with the question id and sub-content type and handed
 * either to a web-app player dialog or to the teaching-center media loader, depending on context.
 * AudioPlay opens a modal AudioFile window kept in _media, which CloseAudioPlay, ClosePlay and any
 * visibility change close again. context must be set before a click or AudioPlay, because both
 * dereference it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using NorteTra.Aiplayer.Avcore;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using static RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using RalmeNix.JsonModel.ResourceOperate.downloadCloud;
using NoteFileList = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.NoteFileList;
using Question = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using AddinService.Enum.Resource;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.Context;
using static AddinService.Interface.CoreService;
using AddinService.Interface.TeachCenter;
using AddinService.Model.Resource;
using AddinService.Enum.ResourcePlayer;

namespace RalmeNix.CommonUIControl.QuestionControl.QuestionInfo
{
    /// <summary>
    ///     QuestionNoteFileInfoShow.xaml 的交互逻辑
    /// </summary>
    public partial class QuestionNoteFileInfoShow : UserControl
    {

        /// <summary>
        /// Supplied by the host. Its Environment picks the playback path and it is passed into
        /// AudioFile.
        /// </summary>
        public IContext context;
        /// <summary>
        /// The audio window from the latest AudioPlay call. Each call replaces it, and the close
        /// methods act only on this instance.
        /// </summary>
        private AudioFile _media;
        public QuestionNoteFileInfoShow()
        {
            InitializeComponent();
        }

        /// <summary>
        ///  音视频试听时间完成 回调
        /// </summary>
        public event RoutedEventHandler OnBtnPreviewNoteVideoOrAudio;

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The question comes from the nearest ancestor UserControl named "GdQuestionCtrl".
            // Without that ancestor, question stays null and playback goes ahead with no download
            // check.
            UserControl questionDetailCtrl = VisualTreeUtils.GetParentObject<UserControl>(this, "GdQuestionCtrl");
            Question question = null;
            if (questionDetailCtrl != null)
            {
                if (questionDetailCtrl.DataContext is Question)
                {
                    question = questionDetailCtrl.DataContext as Question;
                    if (!DownLoadQuestion(question))
                    {
                        return ;
                    }
                }
            }
            AiIcon aiicon = sender as AiIcon;
            if (aiicon != null)
            {
                // The icon must sit directly in a Grid whose visual parent is the ContentPresenter
                // carrying the item, as laid out by the item template, or nothing happens.
                Grid grid = aiicon.Parent as Grid;
                if (grid == null)
                {
                    return;
                }
                var con = VisualTreeHelper.GetParent(grid) as ContentPresenter;
                if (con != null)
                {
                    var file = con.Content as NoteFileList;
                    if (file == null) return;
                    var fileWrap = new NoteFileListWrap();
                    fileWrap.NoteFileList = file;
                    fileWrap.QuestionId = question?.questionid;
                    // With no question the wrap gets a null QuestionId and falls back to the
                    // quesfileaudio sub-content type.
                    fileWrap.SubContentType = question != null ? question.subContentType : EnumUtils.EnumToString(SubContentTypeEnum.quesfileaudio);

                    // The web-app environment opens a modal dialog owned by this window. Every
                    // other environment goes through the teaching-center service.
                    if (context.Environment == ResourceEnvironment.PLAYER_WEBAPP)
                    {
                           PlayerFactory.GetResourceLoader(fileWrap, ResourceEnvironment.PLAYER_WEBAPP).ShowAsDialog(Window.GetWindow(this), ResourceJoint.QUESTION, ResourceLevel.QUESTION);//Window.GetWindow(parent):父窗体为了确保关闭子窗体关闭可以做到父窗体设置对话框
                    }
                    else
                    {
                        CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(fileWrap, ResourceShowType.INTRODUCTION, null, ResourceJoint.QUESTION,
                            ResourceLevel.QUESTION);
                    }
                }
            }
        }

        /// <summary>
        /// Flips the file's play flag, builds the audio source and opens it modally. streamPath
        /// wins when present. Otherwise an absolute localpath is used as is, and a relative one is
        /// prefixed with ApacheUrl, so "a/b.mp3" becomes ApacheUrl + "a/b.mp3". On an error result
        /// the flag is reset to false and the error is shown.
        /// </summary>
        public void AudioPlay(NoteFileList file,Grid g)
        {
            if (!file.isPlayState)
            {
                file.isPlayState = true;
            }
            else
            {
                file.isPlayState = false;
            }
            // Cleared first so the field never keeps the previous call's window.
            _media = null;
            AvErrorEnum er;
            if (!string.IsNullOrEmpty(file.streamPath))
            {
                string uri = ServerUriService.GetStreamUri(null, file.streamPath);
                _media = new AudioFile(uri, out er, file, context);
            }
            else
            {
                // RelativeOrAbsolute accepts both forms, letting IsAbsoluteUri decide whether the
                // server prefix is needed.
                Uri uri = new Uri(file.localpath, UriKind.RelativeOrAbsolute);
                if (uri.IsAbsoluteUri)
                {
                    _media = new AudioFile(file.localpath, out er, file, context);
                }
                else
                {
                    _media = new AudioFile(ServerUriService.ApacheUrl + file.localpath, out er, file, context);
                }
            }
            if (AudioVideoUtils.IsFaild(er))
            {
                file.isPlayState = false;
                AudioVideoUtils.ShowError(er);
            }
            else
            {
                if (_media != null)
                {
                    _media.Title = file.filename;
                    // The window's close button routes to CloseAudioPlay, which also resets the
                    // file's play flag.
                    _media.OnbtnAudioClose += AudioButtonClose_OnClick;
                    _media.Owner = Window.GetWindow(this);
                    _media.Width = 610;
                    _media.Height = 90;
                    _media.MinWidth = 610;
                    _media.MinHeight = 90;
                    // ShowDialog blocks until the window closes, so AudioPlay returns only after
                    // playback ends.
                    _media.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Resets the play flag of the NoteFileList held in the window's Tag, if there is one, then
        /// closes the window. Does nothing when no window was opened.
        /// </summary>
        public void CloseAudioPlay()
        {
            if (_media != null)
            {
                if (_media.Tag is NoteFileList)
                {
                    NoteFileList file = _media.Tag as NoteFileList;
                    if (file.isPlayState)
                    {
                        file.isPlayState = false;
                    }
                }
                _media.Close();
            }
        }

        private void AudioButtonClose_OnClick(object sender, RoutedEventArgs e)
        {
            CloseAudioPlay();
        }

        /// <summary>
        /// Closes the window without touching any play flag.
        /// </summary>
        public void ClosePlay()
        {
            if (_media != null)
            {
                _media.Close();
            }
        }

        /// <summary>
        /// Fires on both showing and hiding, so any open audio window is closed either way.
        /// </summary>
        private void QuestionNoteFileInfoShow_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ClosePlay();
        }


        /// <summary>
        /// 判断试题是否下载
        /// </summary>
        /// <param name="selQuestion"></param>
        /// <returns></returns>
        public bool DownLoadQuestion(Question selQuestion)
        {
            if (selQuestion.isDownload != null)
            {
                if (selQuestion.isDownload.Equals("1"))
                    return true;//下载已过
            }
            else
                return true;
            try
            {
                // The branch code comes from app config, and an empty value is sent as null.
                string domainCode = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigOptionalValue(ConfigKeyEnum.CONFIG_KEY_BRANCH_BLOC_CODE);
                // 数据构建
                DownloadCloudResReq req = new DownloadCloudResReq
                {
                    resourcesId = selQuestion.questionid,
                    resourcesType = "1",
                    contentNo = selQuestion.questioncode,
                    branchCode = string.IsNullOrEmpty(domainCode) ? null : domainCode
                };
                DownloadCloudResRsp rsp;
                // JSON请求
                IService<DownloadCloudResReq, DownloadCloudResRsp> service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DownloadCloudResReq, DownloadCloudResRsp>();
                bool res = service.GetJsonData(req, out rsp, true);
                // Even an accepted request leaves the question unavailable for now, so the user is
                // told to retry later.
                if (res)
                {
                    BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg("试题正在同步中，请稍候再试", MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                         ShowModes.PromptWindow);
                }
                else
                {
                    string prompt = LanguageFactory.LanguageKeys.GlobalLanguage_DownLoadFaile;
                    // The server message is appended directly to the localized failure text, with
                    // no separator.
                    if (rsp.serverResult != null && rsp.serverResult.resultMessage != null)
                        prompt =prompt+ rsp.serverResult.resultMessage;
                    BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(prompt, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                            ShowModes.PromptWindow);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and shown as a popup rather than thrown, so the method
                // still returns false.
                Log.Write(Log.LogType.Debug, ex.StackTrace, "试题下载异常", "");
                BusinessCommon.MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_DownLoadFaile, true);
            }
            return false;
        }

        /// <summary>
        /// Raises OnBtnPreviewNoteVideoOrAudio with this control as sender. The null-conditional
        /// call does nothing when there are no subscribers.
        /// </summary>
        protected virtual void OnOnBtnPreviewNoteVideoOrAudio(RoutedEventArgs e)
        {
            OnBtnPreviewNoteVideoOrAudio?.Invoke(this, e);
        }
    
    }
}
