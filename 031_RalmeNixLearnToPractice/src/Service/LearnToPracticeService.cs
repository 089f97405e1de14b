/*
 * Exposes the learn-to-practice module to the host through ILearnToPracticeService. One method
 * opens the practice list view in a resource player dialog whose maximized state follows the main
 * window. The other sends a request to the server to create an intelligent learn-test for a book.
 * That request takes its organization id from the shared context, which ContextService refreshes
 * on every read.
 */
using AddinService.Enum.ResourceCenter;
using static AddinService.Interface.CoreService;
using AddinService.Interface.LearnToPractice;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.BusinessCommon;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.IntelligenceLearnTest.NewIntelligenceBook;
using RalmeNix.LearnToPractice.View;
using RalmeNix.LearnToPractice.ViewModel;
using AddinService.Enum.ResourcePlayer;

namespace RalmeNix.LearnToPractice.Service
{
    /// <summary>
    /// 学重练模块服务
    /// </summary>
    internal class LearnToPracticeService : ILearnToPracticeService
    {
        /// <summary>
        /// 显示学重练页面
        /// </summary>
        /// <param name="parentWindow">父窗体</param>
        public void ShowLearnToPraceticeView(Window parentWindow)
        {
            var view = new LearnToPracticeListView();
            // Opens maximized only when a main window exists and is maximized; without a main
            // window the dialog opens in its normal state.
            bool isMax = false;
            if (Application.Current.MainWindow != null)
            {
                isMax = Application.Current.MainWindow.WindowState == WindowState.Maximized;
            }

            // The loader wraps the view in the Preview environment with a localized title, then
            // shows it as a first-level dialog owned by parentWindow.
            var loader = PlayerFactory.GetResourceLoader(view, ResourceEnvironment.Preview, LanguageFactory.GetStringByKey("LearnToPractice_PracticeTitle"));
            loader.ShowAsDialog(parentWindow, ResourceJoint.Dialog, ResourceLevel.LevelOne, isMax);
        }

        
        public bool CreateIntelligence(BookInfo bookInfo, string type, out NewIntelligenceBookResp resp, out string errorMessage)
        {
            
            // A null book fails at once, with a null response and an empty error message, and no
            // server call is made.
            if (bookInfo == null)
            {
                resp = null;
                errorMessage = string.Empty;
                return false;
            }
            var req = new NewIntelligenceBookReq();
            req.bookId = bookInfo.bookId;
            req.type = type;
            
            // orgId is sent only when the context has a user with user info and a non-empty orgId;
            // otherwise the request leaves it unset.
            if (ContextService.AddInDataCtx.CurrentLoginUser != null && ContextService.AddInDataCtx.CurrentLoginUser.UserInfo != null
                && !string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.orgId))
            {
                req.orgId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.orgId;
            }
            
           
            // Returns true only when the JSON service call succeeds; resp and errorMessage are
            // filled by that call in both outcomes.
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<NewIntelligenceBookReq, NewIntelligenceBookResp>()
                                                                                                .GetJsonData(req, out resp, out errorMessage, true))
            {
                return true;
            }
            else
            {
                // For result code 110029 the service's message is replaced by a fixed text about
                // the book's directory depth; any other failure keeps the message the service
                // returned.
                if (resp.serverResult.resultCode == 110029)
                {
                    errorMessage = "该书籍目录层次不符合智能学练测要求，请引用两层目录以上书籍";
                    return false;
                }
                else
                    return false;
            }
        }
    }
}
