/*
 * Shows a game exercise for teacher preview inside an embedded web browser. SetViewModel copies
 * paper id, template path and game id from a GameTeacherFlashViewModel. When the browser raises
 * AfterCreated, the control resolves the template path to a server URI and navigates to it with
 * user, language, portal and run-type values in the query string. Because the URL is built only at
 * that moment, SetViewModel must run before the browser finishes creating.
 */
using System.Windows.Controls;
using AddinService.Attributes.Resource;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Panel;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Paper.Service;
using RalmeNix.Paper.ViewModel.GameExerciseViewModel.TeacherCenter;

namespace RalmeNix.Paper.View.GameExerciseView.TeacherCenter
{
    /// <summary>
    /// 游戏练习播放页面，教师中心-教案查看-预览页面
    /// </summary>
    [ResourceContract(TypeHot = HotType.GameExercise, UsageEnvironment = ResourceEnvironment.Teacher_PaperView_GameQuestion, ShowType = ResourceShowType.HtmlList)]
    [ResourceContract(TypeHot = HotType.GameExercise, UsageEnvironment = ResourceEnvironment.Teacher_PaperView_GameQuestion, ShowType = ResourceShowType.ContentControl)]
    public partial class GameExerciseTeacherFlash : UserControl, IResourceView
    {
        public string GameId = string.Empty;

        public string PaperId;//试题ID

        public string TemplateSwfPath;//模板SWF文件路径

        public GameExerciseTeacherFlash()
        {
            InitializeComponent();
            // Navigation waits for this event, since the page address is assigned only inside the
            // handler.
            wbGameFlash.AfterCreated += wbGameFlash_AfterCreated;
        }

        //WpfWebkit加载完成后调用
        private void wbGameFlash_AfterCreated()
        {

            // "en" is sent only for en_US, and "cn" for every other language.
            string currentLanguage = "cn";
            if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
            {
                currentLanguage = "en";
            }
            // 1 when running as RunType.WebsiteAware, otherwise 0.
            string isWab = "0";
            if (ContextService.AddInDataCtx.RunType == RunType.WebsiteAware)
            {
                isWab = "1";
            }
            // 游戏平台所需接口参数
            string interfaceUrl;
            interfaceUrl = ServerUriService.CurrentPortalUrl;

            // Overwrites the stored relative path or file id with the full server URI.
            TemplateSwfPath = ServerUriService.GetServerUriByRelativePathOrFileId(TemplateSwfPath);
            // Same query layout as the student-side player: resolved template, user account and
            // name, paper id, language, portal URL, game id and run-type flag.
            string url = TemplateSwfPath + "?userId=" + ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount
            + "&name=" + ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userName
            + "&userType=2&paperId=" + PaperId
            + "&lang=" + currentLanguage
            + "&userType=2"
            + "&interfaceUrl=" + interfaceUrl
            + "&gameId=" + GameId
            + "&browser=custom"
            + "&isWan=" + isWab;
            
            wbGameFlash.Url = url;
        }

        public void Dispose()
        {
            wbGameFlash.Dispose();
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            // Other view model types are ignored and leave the fields unchanged.
            if (viewModel is GameTeacherFlashViewModel)
            {
                PaperId = (viewModel as GameTeacherFlashViewModel).paperID;
                TemplateSwfPath = (viewModel as GameTeacherFlashViewModel).TemplateSwfPath;
                GameId = (viewModel as GameTeacherFlashViewModel).GameId;
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }
    }
}
