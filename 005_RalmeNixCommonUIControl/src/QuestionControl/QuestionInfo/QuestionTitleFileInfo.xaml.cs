/*
 * Shows the files attached to a question's title and opens one when its icon is clicked. A click
 * looks up the owning question through the "GdQuestionCtrl" ancestor and stops unless
 * DownLoadQuestion reports it is available. The clicked Filelist then becomes a ResourceInfo
 * carrying its URI, format type, title and question id. That ResourceInfo goes either to a web-app
 * player dialog or to the teaching-center LoadMedia, depending on context. The close methods act
 * on the audio window in _media, and any visibility change closes it. context must be assigned
 * before any click, because the handler reads its Environment.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using NorteTra.Aiplayer.Avcore;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using AddinService.Enum.Resource;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using static RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using RalmeNix.JsonModel.ResourceOperate.downloadCloud;
using Filelist = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Filelist;
using Question = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.Context;
using static AddinService.Interface.CoreService;
using AddinService.Interface.TeachCenter;
using AddinService.Model.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.ResourcePlayer.Service;
using MelroRex.LaunchUtils;

namespace RalmeNix.CommonUIControl.QuestionControl.QuestionInfo
{
    /// <summary>
    ///     QuestionTitleFileInfo.xaml 的交互逻辑
    /// </summary>
    public partial class QuestionTitleFileInfo : UserControl
    {
        /// <summary>
        /// Assigned by the host. Only its Environment is read, to choose the playback path.
        /// </summary>
        public IContext context;
        /// <summary>
        /// Audio window the close methods act on. They skip it when it is null.
        /// </summary>
        private AudioFile _media;
        public QuestionTitleFileInfo()
        {
            InitializeComponent();
        }

        private void AiIconFile_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Without the named ancestor or a Question DataContext, question stays null, the
            // download check is skipped and playback continues.
            UserControl questionDetailCtrl = VisualTreeUtils.GetParentObject<UserControl>(this, "GdQuestionCtrl");
            Question question = null;
            if (questionDetailCtrl != null)
            {
                if (questionDetailCtrl.DataContext is Question)
                {
                    question = questionDetailCtrl.DataContext as Question;
                    if (!DownLoadQuestion(question))
                    {
                        return;
                    }
                }
            }
            AiIcon aiicon = sender as AiIcon;
            if (aiicon != null)
            {
                // Relies on the item template placing the icon directly in a Grid under the
                // ContentPresenter that holds the Filelist. Any other layout ends the handler
                // silently.
                Grid grid = aiicon.Parent as Grid;
                if (grid == null)
                {
                    return;
                }
                var con = VisualTreeHelper.GetParent(grid) as ContentPresenter;
                if (con != null)
                {
                    var file = con.Content as Filelist;
                    if (file == null) return;
                    string uri;
                    bool isStream = false;
                    // A stream path gives a stream URI that also carries the format type looked up
                    // from the file name's extension. Otherwise the server URI is resolved from
                    // localpath, treated as a relative path or file id, and isStream stays false.
                    if (!string.IsNullOrEmpty(file.streamPath))
                    {
                        isStream = true;
                        string ext = FileHelper.GetFileExtNonePoint(file.filename);
                        FormatType fileType =
                            BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(ext);
                        uri = ServerUriService.GetStreamUri(null, file.streamPath, fileType);
                    }
                    else
                    {
                        uri = ServerUriService.GetServerUriByRelativePathOrFileId(file.localpath);
                    }
                    // The extension is taken again here because both branches need it for
                    // TypeInfo, not just the stream branch.
                    string fileExt = FileHelper.GetFileExtNonePoint(file.filename);
                    ResourceAddInfo addInfo = new ResourceAddInfo();
                    // Passes the marker string "AudioFloatWin" to the player through
                    // AddInfo.Reserve.
                    addInfo.Reserve = "AudioFloatWin";
                    // Id is null without a question. The encryption state is set to not-decrypted,
                    // the show type is INTRODUCTION and the hot type is Questions. The sub-content
                    // type falls back to quesfileaudio when there is no question.
                    ResourceInfo resourceInfo = new ResourceInfo()
                                                    {
                                                        Id = question?.questionid,
                                                        UriInfo =
                                                            new ResourceUriInfo() { IsStream = isStream, Uri = uri },
                                                        EncryptInfo = new ResourceEncryptInfo()
                                                                          {
                                                                              EncryptState =
                                                                                  ResourceEncryptStatus
                                                                                  .GetNotDecryption()
                                                                          },
                                                        AddInfo = addInfo,
                                                        ShowType = ResourceShowType.INTRODUCTION,
                                                        TypeInfo =
                                                            new ResourceTypeInfo()
                                                                {
                                                                    TypeHot = HotType.Questions,
                                                                    TypeFile =
                                                                        BusinessFactory.GetInstance()
                                                                                       .GetResourceTypeService()
                                                                                       .GetFormatTypeByExt(fileExt),
                                                                    FileExtension = fileExt
                                                                },
                                                        Title = file.filename,
                                                        SubContentType=  question != null ? question.subContentType : EnumUtils.EnumToString(SubContentTypeEnum.quesfileaudio)
                                                    };
                    // The web-app environment shows the loader as a modal dialog owned by this
                    // window. Other environments hand the same ResourceInfo to the teaching-center
                    // service.
                    if (context.Environment == ResourceEnvironment.PLAYER_WEBAPP)
                    {
                        IResourcePlayerService loader = PlayerFactory.GetResourceLoader(resourceInfo, ResourceEnvironment.PLAYER_WEBAPP);
                        // 播放
                        loader.ShowAsDialog(Window.GetWindow(this), ResourceJoint.QUESTION, ResourceLevel.QUESTION);//Window.GetWindow(parent):父窗体为了确保关闭子窗体关闭可以做到父窗体设置对话框

                    }
                    else
                    {
                        CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>()
                            .LoadMedia(resourceInfo, ResourceShowType.INTRODUCTION, null, ResourceJoint.QUESTION, ResourceLevel.QUESTION);
                    }
                }
            }
        }

        /// <summary>
        /// If the window's Tag holds a Filelist, its play flag is cleared before the window is
        /// closed. With no window, nothing happens.
        /// </summary>
        public void CloseAudioPlay()
        {
            if (_media != null)
            {
                if (_media.Tag is Filelist)
                {
                    Filelist file = _media.Tag as Filelist;
                    if (file.isPlayState)
                    {
                        file.isPlayState = false;
                    }
                }
                _media.Close();
            }
        }

        /// <summary>
        /// Closes the audio window, if any, leaving play flags untouched.
        /// </summary>
        public void ClosePlay()
        {
            if (_media != null)
            {
                _media.Close();
            }
        }

        /// <summary>
        /// Runs on every visibility change, so showing or hiding this control closes any open audio
        /// window.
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
                // The branch code is read from app config. An empty or missing value becomes null
                // in the request.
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
                // Success only means the fetch was accepted. The question is still not local, so
                // the user is asked to retry later and false is returned.
                if (res)
                {
                    BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg("试题正在同步中，请稍候再试", MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                         ShowModes.PromptWindow);
                }
                else
                {
                    string prompt = LanguageFactory.LanguageKeys.GlobalLanguage_DownLoadFaile;
                    // The server's result message, when present, is appended directly after the
                    // localized failure text.
                    if (rsp.serverResult != null && rsp.serverResult.resultMessage != null)
                        prompt += rsp.serverResult.resultMessage;
                    BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(prompt, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Warning,
                            ShowModes.PromptWindow);
                }
            }
            catch (Exception ex)
            {
                // The stack trace is logged at debug level and a failure popup is shown. The
                // exception is swallowed, so the method returns false.
                Log.Write(Log.LogType.Debug, ex.StackTrace, "试题下载异常", "");
                BusinessCommon.MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_DownLoadFaile, true);
            }
            return false;
        }
    }
}
