/*
 * Fetches batches of alternative questions that could replace one paper question, and shows each
 * batch as numbered tabs of question detail controls. GetQuestionsForReplace collects the ids to
 * exclude and sends one request. On the dispatcher thread it then either reports a failure or an
 * empty result, or appends the batch to _paperQuestionList and rebuilds TabItems. Because
 * _paperQuestionList keeps growing across calls, each later call excludes every earlier batch, so
 * repeated calls page through new candidates instead of repeating them. LoadingVisibility is shown
 * before the request and collapsed on every path of the callback.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.QuestionControl.QuestionInfo;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Paper;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Question.QuestionManager;
using RalmeNix.JsonModel.Question.QuestionManager.GetAnotherQuestion;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Paper.ResourceConvert;
using RalmeNix.Paper.Service;
using RalmeNix.Paper.ViewModel.PaperViewModel.PrepareCenter;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;

namespace RalmeNix.Paper.ViewModel.SmartOrganizePaper
{
    /// <summary>
    /// 题目列表ViewModel
    /// </summary>
    public class QuestionListForReplaceViewModel : ViewModelBase
    {
        #region 变量
        /// <summary>
        /// Every replacement question this instance has loaded so far, across all calls. It starts
        /// null and is only assigned or appended to, never cleared here; its ids feed the exclusion
        /// list of the next request.
        /// </summary>
        private List<PaperQuestionList> _paperQuestionList;
        #endregion


        #region 属性
        /// <summary>
        /// 加载显示
        /// </summary>
        public Visibility LoadingVisibility
        {
            get { return GetValue<Visibility>("LoadingVisibility"); }
            set { SetValue("LoadingVisibility", value); }
        }
        /// <summary>
        /// 标签集
        /// </summary>
        public ObservableCollection<TabItem> TabItems
        {
            get { return GetValue<ObservableCollection<TabItem>>("TabItems"); }
            set { SetValue("TabItems", value); }
        }
        /// <summary>
        /// 当前标签
        /// </summary>
        public TabItem SelectedItem
        {
            get { return GetValue<TabItem>("SelectedItem"); }
            set { SetValue("SelectedItem", value); }
        }
        #endregion
        #region 方法
        /// <summary>
        /// 获取替换题目
        /// </summary>
        /// <param name="questionDetail"></param>
        /// <param name="publishPaperVm"></param>
        public void GetQuestionsForReplace(Question questionDetail, PublishPaperViewModel publishPaperVm)
        {
            // Without the publishing view model there is no paper to exclude from and no smart
            // paper book id, so nothing is requested and the loading state is left untouched.
            if (publishPaperVm == null)
            {
                return;
            }
            var paper = publishPaperVm.Paper;
            // 已添加的题目id
            if (paper == null || paper.paperLevelList == null)
            {
                return;
            }
            // The exclusion list starts with the ids already placed on the paper, so the server
            // does not offer a question the paper already holds. Example: 5 paper questions plus
            // 10 earlier candidates give 15 excluded ids.
            var alreadyId = paper.LevelQuestions.Select(question => question.questionid).ToList();
            if (CollectionUtils.IsNotEmpty(_paperQuestionList))
            {
                // 已加载的替换题目id
                alreadyId.AddRange(_paperQuestionList.Select(q => q.questionId));
            }
            
            //查询替换题目
            var req = new GetAnotherQuestionReq
            {
                bookId = string.IsNullOrEmpty(publishPaperVm.SmartPaperBookId) ? ContextService.AddInDataCtx.CurrentLessonPackage.bookId : publishPaperVm.SmartPaperBookId,
                number = "10", questionId = questionDetail.questionid,
                questionType = questionDetail.typelevel,
                typelevellabelid = questionDetail.typelevellabelid,
                questionIdList = alreadyId
            };

            // The request built above asks for ten candidates that match the question's typelevel
            // and typelevellabelid. It uses SmartPaperBookId, or the current lesson package's book
            // when that id is null or empty.
            LoadingVisibility = Visibility.Visible;
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetAnotherQuestionReq, GetAnotherQuestionResp>()
                    .GetJsonData(req, (b, resp, ex) =>
                    {
                        // All UI state, including the new TabItem and control objects, is created
                        // inside DispatcherUtils.Invoke rather than directly in the service
                        // callback.
                        DispatcherUtils.Invoke(() =>
                                                   {
                                                       // On failure the server's result message is shown,
                                                       // and the current tabs and the loaded list stay as
                                                       // they were.
                                                       if (!b)
                                                       {
                                                           LoadingVisibility = Visibility.Collapsed;
                                                           MsgBoxService.ShowMsg(resp.serverResult.resultMessage,
                                                                                 MsgButton.BtnSure, RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                                                                                 ShowModes.Module);
                                                           return;
                                                       }
                                                       if (resp == null || CollectionUtils.IsEmpty(resp.paperQuestionList))
                                                       {
                                                           // The "no matching questions" prompt appears only
                                                           // when tabs from an earlier batch exist, and those
                                                           // tabs are kept. On a first call with no result, the
                                                           // user sees only the loading indicator disappear.
                                                           if (CollectionUtils.IsNotEmpty(TabItems))
                                                           {
                                                               MsgBoxService.ShowMsg("很遗憾，无满足条件的题目，请尝试手动选题或先完善题库中题目的“章节-知识点/难易度”等信息",
                                                                                 MsgButton.BtnSure, RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                                                                                 ShowModes.Module);
                                                           }
                                                          
                                                               LoadingVisibility = Visibility.Collapsed;
                                                           return;
                                                       }
                                                     
                                                      // The first batch is stored by reference as the
                                                      // list, and later batches are appended to it, so the
                                                      // exclusion list grows with each successful call.
                                                      if (CollectionUtils.IsEmpty(_paperQuestionList))
                                                       {
                                                          _paperQuestionList =resp.paperQuestionList;
                                                      }
                                                      else
                                                      {
                                                          _paperQuestionList.AddRange(resp.paperQuestionList);
                                                      }

                                                       // Tabs are rebuilt from the new batch only, so
                                                       // earlier batches disappear from view although their
                                                       // ids stay excluded.
                                                       TabItems = new ObservableCollection<TabItem>();
                                                       // Header numbering restarts at 1 for each batch: a
                                                       // batch of 10 gets headers 1 to 10, however many
                                                       // questions were loaded before.
                                                       var i = 1;
                                                for (var index = 0; index < resp.paperQuestionList.Count; index++)
                                                {
                                                    var question = resp.paperQuestionList[index];
                                                    // Each tab carries the converted question as its
                                                    // DataContext, which the QuestionDetailControl in
                                                    // Content inherits through WPF. The control uses the
                                                    // paper-prepare detail style with its correct button
                                                    // collapsed.
                                                    TabItems.Add(
                                                        new TabItem
                                                            {
                                                                Header = i.ToString(),
                                                                DataContext = PublishPaperViewConverter.ConvertQuestion(question),
                                                                Content = new QuestionDetailControl
                                                                              {
                                                                                  VerticalAlignment = VerticalAlignment.Top,
                                                                                  QuestionContext = ContextService.AddInDataCtx,
                                                                                  CorrectButtonVisibility = System.Windows.Visibility.Collapsed,
                                                                                  QuestionScene = QuestionDetailStyleEnum.PaperPrepareDetailStyle
                                                                              }
                                                            });
                                                    i++;
                                                }
                                                           // The empty-result branch has already returned, so
                                                           // the batch holds at least one item here and index 0
                                                           // exists; the first new candidate becomes the
                                                           // selected tab.
                                                           SelectedItem = TabItems[0];
                                                           LoadingVisibility = Visibility.Collapsed;
                                                           // Raised after the collection is filled, so bindings
                                                           // to TabItems are notified once the full batch is in
                                                           // place.
                                                           RaisePropertyChanged("TabItems");
                                                       });
                    }, true);
        }
        #endregion
    }
}
