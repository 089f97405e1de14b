/*
 * Plays a game exercise inside an embedded web browser, with a title bar and close button that
 * start visible. SetViewModel copies paper id, template path and game id from a
 * GameFlashControlViewModel and hides the title bar; HideTitleBar hides it as well. When the
 * browser raises AfterCreated, the template path is resolved to a server URI and the browser
 * navigates to it with user, language, portal, game and run-type values in the query string. Those
 * fields must therefore be filled before that event fires. The close button raises CloseEvent for
 * whoever subscribed.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using AddinService.Attributes.Resource;
using AddinService.EventHandler.Resource;
using AddinService.Interface.Resource.Panel;
using RalmeNix.Paper.ViewModel.GameExerciseViewModel.PrepareCenter;
using AddinService.Enum.Resource;
using AddinService.Enum;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Paper.Service;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.ResourcePlayer.Base;

namespace RalmeNix.Paper.View.GameExerciseView.PrepareCenter
{
    /// <summary>
    /// 游戏练习播放页面，学生端习题集-试题
    /// </summary>
    [ResourceContract(TypeHot = HotType.GameExercise, UsageEnvironment = ResourceEnvironment.Client_PaperView, ShowType = ResourceShowType.HtmlList)]
    [ResourceContract(TypeHot = HotType.GameExercise, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.GameExercise, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Video)]
    [ResourceContract(TypeHot = HotType.GameExercise, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Edit)]
    public partial class GameExerciseFlashControl : UserControl, IResourceView, IResourceClose
    {
        public string paperID;

        public string TemplateSwfPath;//模板SWF文件路径

        /// <summary>
        /// Text copied into the title label when the page address is assigned.
        /// </summary>
        public string Titile = string.Empty;

        public string GameId = string.Empty;

        public GameExerciseFlashControl()
        {
            InitializeComponent();
            bdTitle.Visibility = Visibility.Visible;
            lbl_title.Visibility = Visibility.Visible;
            btnClose.Visibility = Visibility.Visible;
            // The page address is assigned only in this handler, so nothing loads until the
            // browser reports that it has been created.
            webBrowser.AfterCreated += webBrowser_AfterCreated;
        }

        //WpfWebkit加载完成后调用
        private void webBrowser_AfterCreated()
        {

            // The language parameter is "en" only for en_US; every other language type sends "cn".
            string currentLanguage = "cn";
            if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
            {
                currentLanguage = "en";
            }
            // Sends 1 when the add-in runs as RunType.WebsiteAware, otherwise 0.
            string isWab = "0";
            if (ContextService.AddInDataCtx.RunType == RunType.WebsiteAware)
            {
                isWab = "1";
            }

            // 游戏平台所需接口参数
            string interfaceUrl;
            interfaceUrl = ServerUriService.CurrentPortalUrl;


            // Replaces the stored relative path or file id with the full server URI and keeps it
            // in the field.
            TemplateSwfPath = ServerUriService.GetServerUriByRelativePathOrFileId(TemplateSwfPath);
            // Builds the game page address from the resolved template plus user account and name,
            // paper id, language, portal URL, game id and the run-type flag.
            string url = TemplateSwfPath + "?userId=" + ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount
            + "&name=" + ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userName
            + "&userType=2&paperId=" + paperID
            + "&lang=" + currentLanguage
            + "&userType=2"
            + "&interfaceUrl=" + interfaceUrl
            + "&gameId=" + GameId
            + "&browser=custom"
            +"&isWan="+ isWab;
            webBrowser.Url = url;
            lbl_title.Text = Titile;
        }

        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            OnCloseEvent();
        }

        public void HideTitleBar()
        {
            bdTitle.Visibility = Visibility.Hidden;
            lbl_title.Visibility = Visibility.Hidden;
            btnClose.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Only a GameFlashControlViewModel is taken; other objects are ignored and leave the
        /// fields and title bar unchanged.
        /// </summary>
        public void SetViewModel(object viewModel)
        {
            if (viewModel is GameFlashControlViewModel)
            {
                paperID = (viewModel as GameFlashControlViewModel).paperID;
                TemplateSwfPath = (viewModel as GameFlashControlViewModel).TemplateSwfPath;
                GameId = (viewModel as GameFlashControlViewModel).GameId;
                bdTitle.Visibility = Visibility.Hidden;
                lbl_title.Visibility = Visibility.Hidden;
                btnClose.Visibility = Visibility.Hidden;
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        public void Dispose()
        {
            webBrowser.Dispose();
        }

        public event CloseEventHandler CloseEvent;

        /// <summary>
        /// Leaves the CancelEventArgs untouched, so this view does not hold up closing.
        /// </summary>
        public void Closing(object sender, CancelEventArgs e)
        {

        }
        /// <summary>
        /// Raises CloseEvent with this control as the argument, and does nothing when there are no
        /// subscribers.
        /// </summary>
        protected virtual void OnCloseEvent()
        {
            if (CloseEvent != null)
            {
                CloseEvent(this);
            }
        }
    }
}
