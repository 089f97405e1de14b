/*
 * Window that hosts a PublishQuestionControl for creating or editing a question. Callers set the
 * public flags and properties before showing it. The Loaded handler passes them into the control
 * and registers messenger handlers that show or hide a loading ring. The window size follows the
 * primary screen, both at construction and when display settings change. A close request goes
 * through AskSaveOnClosing: a question with nothing entered closes directly, otherwise the user is
 * asked whether to save. _isInBeforeClose tells that method when a close is already in progress.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Xml.Linq;
using AddinService.Message;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.QuestionControl.Core;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;
using RalmeNix.Core;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.Game.getGameTemplate;
using RalmeNix.JsonModel.Question;
using RalmeNix.JsonModel.Question.QuestionManager;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using RalmeNix.Question.ViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;
using Microsoft.Win32;
using RalmeNix.Core.Interface.Message;
namespace RalmeNix.Question.View.QuestionEditControl
{
    /// <summary>
    /// QuestionEdit.xaml 的交互逻辑
    /// </summary>
    public partial class QuestionEdit
    {
        /// <summary>
        /// Set to true only by QuestionEditSuccess, just before the window closes.
        /// </summary>
        public bool IsSave = false;
        /// <summary>
        /// True only while QuestionEdit_OnOnBeforeClose is running AskSaveOnClosing.
        /// </summary>
        private bool _isInBeforeClose;
        //英语选择题 修改后的待保存 试题
        public GetQuestionAddReq.Questionlist SaveQs;
        public List<GetGameTemplateRsp.QuestionRule> QuestionRuleList = new List<GetGameTemplateRsp.QuestionRule>();
        /// <summary>
        /// 浏览器试卷添加题目
        /// </summary>
        public bool IsGamePaperAddQuestion;
        /// <summary>
        /// 在线考试 修改题目
        /// </summary>
        public bool IsExamModifyQuestion;

        public bool IsCreateEnglishCommposition = false;

        /// <summary>
        /// 指定学习-测试题 编辑
        /// </summary>
        public bool IsIntelligenceLearnTest = false;
        /// <summary>
        /// These values are read in QuestionEdit_Loaded to build the publish control, so values
        /// assigned after that are not passed to the control already built.
        /// </summary>
        public QuestionType type { get; set; }
        public string QuestionId { get; set; }
        public string QuestionEditId { get; set; }
        public string QuestionCreate { get; set; }
        public BookInfo BookInfo { get; set; }
        public KnowledgeInfo KnowledgeInfo { get; set; }
        public Action<string> OnPublishQuestionComplete { get; set; }

        public QuestionEdit()
        {
            InitializeComponent();

            // DisplaySettingsChanged is a static event. It holds a reference to this window until
            // QuestionEdit_Closed unsubscribes.
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            Loaded += QuestionEdit_Loaded;

            GetMinSize();
        }

        void QuestionEdit_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing the handlers before adding them keeps a repeated Loaded from subscribing
            // twice.
            MouseLeftButtonDown -= QuestionEdit_MouseLeftButtonDown;
            Closed -= QuestionEdit_Closed;

            MouseLeftButtonDown += QuestionEdit_MouseLeftButtonDown;
            Closed += QuestionEdit_Closed;

            var pQuestion = new PublishQuestionControl(type, IsGamePaperAddQuestion, QuestionRuleList,
                isExamModifyQuestion: IsExamModifyQuestion,
                isCreateEnglishCommposition: IsCreateEnglishCommposition,
                isIntelligenceLearnTest: IsIntelligenceLearnTest,
                bookInfo: BookInfo,
                knowledgeInfo: KnowledgeInfo);

            pQuestion.OnPublishQuestionComplete = this.OnPublishQuestionComplete;

            qsContent.Content = pQuestion;

            //处理关闭问答页面时  进度环等待还在
            IMessangerService messanger = CoreFactory.GetInstance().GetMessangerService();
            // Both registrations use this window as recipient, so loading messages drive its ring
            // through HideLoading and ShowLoading.
            messanger.GetMessanger().Register(QuestionMessage.MSG_HIDELOADING, HideLoading, this);
            messanger.GetMessanger().Register(QuestionMessage.MSG_SHOWLOADING, ShowLoading, this);
        }

        void QuestionEdit_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        void QuestionEdit_Closed(object sender, EventArgs e)
        {
            SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
            MouseLeftButtonDown -= QuestionEdit_MouseLeftButtonDown;
            Closed -= QuestionEdit_Closed;

            // Clearing the content detaches the publish control from the closed window.
            qsContent.Content = null;
        }

        void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            GetMinSize();
        }

        /// <summary>
        /// 设计尺寸1024：768 根据分辨率的高度取尺寸
        /// </summary>
        private void GetMinSize()
        {
            //最大化状态时无效
            if (WindowState == WindowState.Maximized)
                return;
            // Width uses the full primary screen but height uses the work area. With 1920 wide and
            // a 1040 work area: Width is 1860, Height 1010, Left 30, Top 15. Below 1024 or 768 the
            // window takes the full size and offset 0.
            var mWidth = SystemParameters.PrimaryScreenWidth;
            var mHeight = SystemParameters.WorkArea.Height;

            if (mWidth >= 1024d)
            {
                Width = mWidth - 60;
                MaxWidth = mWidth - 60;
            }
            else
            {
                Width = mWidth;
                MaxWidth = mWidth;
            }
            if (mHeight >= 768d)
            {
                Height = mHeight - 30;
                MaxHeight = mHeight - 30;
            }
            else
            {
                Height = mHeight;
                MaxHeight = mHeight;
            }
            Top = (mHeight - Height) / 2;
            Left = (mWidth - Width) / 2;
            UpdateLayout();
        }

        /// <summary>
        /// 试题更新成功
        /// </summary>
        public void QuestionEditSuccess()
        {
            IsSave = true;
            Close();
        }

        private bool IsFlowDocumentEmpty(string flow)
        {
            // Reads the child nodes of the first root element. No children, or children whose text
            // all equals the localized placeholder, count as empty; any other text means the
            // document has content.
            XDocument xFlowDocument = XDocument.Parse(flow);
            var item = xFlowDocument.Elements();
            IEnumerable<XNode> nodes = item.ElementAt(0).Nodes();
            if (nodes.IsEmpty())
            {
                return true;
            }
            foreach (var node in nodes)
            {
                if (!object.Equals(((XElement)node).Value, LanguageKeys.GlobalLanguage_PleaseInput))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 试题没有进行编辑
        /// </summary>
        /// <param name="question"></param>
        /// <returns></returns>
        private bool IsQuestionNotModify(GetQuestionAddReq.Questionlist question)
        {
            // A non-empty option list or answer list counts as modified, before the title and note
            // are checked.
            if (question.itemlist.IsNotEmpty())
            {
                return false;
            }

            if (question.answerlist.IsNotEmpty())
            {
                return false;
            }

            if (!IsFlowDocumentEmpty(question.title))
            {
                return false;
            }

            if (!IsFlowDocumentEmpty(question.note))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 窗口关闭询问是否保存
        /// </summary>
        public MsgResult AskSaveOnClosing()
        {
            PublishQuestionViewModel _vm = null;
            PublishQuestionControl _ctrl = qsContent.Content as PublishQuestionControl;
            if (null != _ctrl)
            {
                _vm = _ctrl.DataContext as PublishQuestionViewModel;
                if (null != _vm)
                {
                    if (IsQuestionNotModify(_vm.ThisQuestion))
                    {
                        // A question with nothing entered closes without asking. When this runs
                        // from OnBeforeClose the close is already under way, so Close is not
                        // called again.
                        if (!_isInBeforeClose)
                            this.Close();
                        return MsgResult.OK;
                    }
                }
            }
            // The switch below maps the answer to an action. OK closes, Yes saves and submits when
            // both the control and its view model were found, and No and Cancel do nothing here.
            // The caller decides what the returned value means.
            var result = MsgBoxService.ShowMsg(RalmeNix.Question.Language.LanguageFactory.LanguageKeys.Question_SaveQuestion, MsgButton.YesNoCancel, LanguageKeys.GlobalLanguage_Prompt);
            switch (result)
            {
                case MsgResult.OK:
                    this.Close();
                    break;
                case MsgResult.Yes:
                    if (null != _ctrl && null != _vm)
                    {
                        // The control's Save runs before the view model's SubmitQuestion.
                        _ctrl.Save();
                        _vm.SubmitQuestion();
                    }
                    break;
                case MsgResult.Cancel:
                    break;
            }
            return result;
        }

        public void HideLoading()
        {
            // Makes the visibility changes through DispatcherUtils.Invoke, so callers on any
            // thread reach the UI elements through it.
            DispatcherUtils.Invoke(() =>
            {
                AiProgressRingCtl.Visibility = Visibility.Collapsed;
                AiProgressRingCtl.IsActive = false;
                QuestionAiLoading.Visibility = Visibility.Collapsed;
            });
        }

        public void ShowLoading()
        {
            DispatcherUtils.Invoke(() =>
            {
                AiProgressRingCtl.Visibility = Visibility.Visible;
                AiProgressRingCtl.IsActive = true;
                QuestionAiLoading.Visibility = Visibility.Visible;
            });
        }

        private void QuestionEdit_OnOnBeforeClose(object sender, CancelEventArgs e)
        {
            MsgResult result;
            // try/finally resets the flag even if the dialog throws, so later direct calls to
            // AskSaveOnClosing still close the window themselves.
            _isInBeforeClose = true;
            try
            {
                result = AskSaveOnClosing();
            }
            finally
            {
                _isInBeforeClose = false;
            }
            if (result == MsgResult.Cancel)
            {
                // Cancel aborts the close. No and OK leave e.Cancel unchanged, so the window
                // closes.
                e.Cancel = true;
            }
            else if (result == MsgResult.Yes)
            {
                // Yes also keeps the window open while the save is submitted. QuestionEditSuccess
                // is the method that sets IsSave and closes it.
                e.Cancel = true;
            }
        }
    }
}
