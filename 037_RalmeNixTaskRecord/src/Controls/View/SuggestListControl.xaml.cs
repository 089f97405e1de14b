/*
 * Renders one suggestion entry and turns its pin, delete, score, comment, reply-delete and
 * show-comment actions into routed events, each carrying a request object or id for a parent to
 * act on. Loaded reads the SuggestInfo from the SuggestListContrl element's DataContext into
 * _suggestInfo, picks the pin button's label and icon, and wires the rank control's callbacks.
 * Unloaded detaches those callbacks and the popup content, and Loaded puts the content back, so an
 * item can be unloaded and reloaded without losing its popups. The score, comment, reply-delete
 * and show-comment handlers all read the _suggestInfo cached by the latest Loaded.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using static AddinService.Interface.CoreService;
using AddinService.Model.SystemConfig;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.JsonModel.Topic.GetSuggestReplyList;
using RalmeNix.JsonModel.Topic.GetTopicSuggestList;
using RalmeNix.JsonModel.Topic.SubmitTopicSuggestReply;
using RalmeNix.TaskRecord.Service;
using RalmeNix.UIResources;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using static MelroRex.LaunchUtils.StringUtils;

namespace RalmeNix.TaskRecord.Controls.View
{
    /// <summary>
    /// SuggestListControl.xaml 的交互逻辑
    /// </summary>
    public partial class SuggestListControl : UserControl
    {
        /// <summary>
        /// 评价模式
        /// </summary>
        public static readonly DependencyProperty SceneTypeProperty = DependencyProperty.Register("SceneType", typeof(string), typeof(SuggestListControl),
    new PropertyMetadata((BusinessFactory.GetInstance().GetEvaluateService().TopicEvaluateMode
    ?? ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings[ModuleKey.P_PrepareLesson]
    .FunctionSettings[FunctionKey.Preparation_EvaluateScene].KeyValue)));

        /// <summary>
        /// 设置选中的方案信息
        /// </summary>
        public static readonly DependencyProperty EnableVisibleProperty = DependencyProperty.Register("EnableVisible",
            typeof(bool), typeof(SuggestListControl),
            new PropertyMetadata(true));

        /// <summary>
        /// Direct strategy: only handlers attached to this control see it; Source is the delete
        /// button's DataContext, not the button.
        /// </summary>
        public static readonly RoutedEvent DelEvent = EventManager.RegisterRoutedEvent("DelSuggest", RoutingStrategy.Direct,
              typeof(RoutedEventHandler), typeof(SuggestListControl));

        /// <summary>
        /// The only Bubble event here, so ancestors above this control can also handle reply
        /// deletion; Source is a GetSuggestReplyListResp wrapping one reply.
        /// </summary>
        public static readonly RoutedEvent DelReplyEvent = EventManager.RegisterRoutedEvent("DelReply", RoutingStrategy.Bubble,
              typeof(RoutedEventHandler), typeof(SuggestListControl));

        /// <summary>
        /// Raised after the pin state has already been flipped locally; Source is the updated
        /// SuggestInfo.
        /// </summary>
        public static readonly RoutedEvent TopEvent = EventManager.RegisterRoutedEvent("TopSuggest", RoutingStrategy.Direct,
              typeof(RoutedEventHandler), typeof(SuggestListControl));

        /// <summary>
        /// Source is a SubmitTopicSuggestReplyReq of type "4" holding only the chosen evaluation
        /// item id.
        /// </summary>
        public static readonly RoutedEvent SelScoreAction = EventManager.RegisterRoutedEvent("SelScoreHanlder", RoutingStrategy.Direct,
             typeof(RoutedEventHandler), typeof(SuggestListControl));

        /// <summary>
        /// Source is a SubmitTopicSuggestReplyReq of type "2" holding the typed comment.
        /// </summary>
        public static readonly RoutedEvent CommendAction = EventManager.RegisterRoutedEvent("CommendHanlder", RoutingStrategy.Direct,
            typeof(RoutedEventHandler), typeof(SuggestListControl));

        /// <summary>
        /// Source is the suggestId value itself, not a request object.
        /// </summary>
        public static readonly RoutedEvent CommendShow = EventManager.RegisterRoutedEvent("CommendShowHanlder", RoutingStrategy.Direct,
            typeof(RoutedEventHandler), typeof(SuggestListControl));

        /// <summary>
        /// Reassigned on every Loaded; stays null when the DataContext is not a SuggestInfo, and
        /// Loaded then returns before the rank callbacks are wired.
        /// </summary>
        SuggestInfo _suggestInfo;

        /// <summary>
        /// Holders for popup content taken out on Unloaded, so Loaded can attach the same element
        /// instances again.
        /// </summary>
        UIElement _evaChild;
        UIElement _scoreChild;
        readonly List<UIElement> _commendChildren = new List<UIElement>();

        public SuggestListControl()
        {
            InitializeComponent();

            // Loaded and Unloaded may each run many times for one instance, so both are written to
            // be repeatable.
            this.Loaded += SuggestListControl_Loaded;
            this.Unloaded += SuggestListControl_Unloaded;
        }

        /// <summary>
        /// Handlers and the local DataContext are released while the item is unloaded; popup
        /// content is taken out and put back on Loaded.
        /// </summary>
        private void SuggestListControl_Unloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Clearing the callbacks drops the rank control's references back to this instance;
            // Loaded assigns them again.
            rankCtrl.CloseAction = null;
            rankCtrl.SelScoreAction = null;
            // Cleared first so that saving again on a repeated Unloaded does not add the same
            // children twice.
            _commendChildren.Clear();
            // Children are copied into the list before the grid is cleared, because the collection
            // cannot be changed while it is being enumerated.
            foreach (UIElement child in gdCommend.Children)
                _commendChildren.Add(child);
            gdCommend.Children.Clear();

            // The saved child is replaced only when the border currently holds one, so a second
            // Unloaded with no restore in between keeps the earlier saved element.
            if (bdEva.Child != null)
                _evaChild = bdEva.Child;
            if (bdScore.Child != null)
                _scoreChild = bdScore.Child;
            bdEva.Child = null;
            bdScore.Child = null;
            // Removes a locally set DataContext so the control falls back to whatever it inherits
            // on its next load.
            ClearValue(DataContextProperty);
        }

        private void SuggestListControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Each restore runs only when the slot is empty, so a Loaded without a prior Unloaded
            // does not re-add anything.
            if (bdEva.Child == null && _evaChild != null)
                bdEva.Child = _evaChild;
            if (bdScore.Child == null && _scoreChild != null)
                bdScore.Child = _scoreChild;
            if (gdCommend.Children.Count == 0)
            {
                foreach (var child in _commendChildren)
                    gdCommend.Children.Add(child);
            }
            // The evaluation service's current mode wins; when it is null the registered default,
            // computed once when the type was initialised, is used.
            SceneType = BusinessFactory.GetInstance().GetEvaluateService().TopicEvaluateMode ??
                        (string)SceneTypeProperty.DefaultMetadata.DefaultValue;

            // Reads the data from the named inner element, not from this control's own
            // DataContext.
            _suggestInfo = SuggestListContrl.DataContext as SuggestInfo;
            if (_suggestInfo == null)
                return;

            // Only "1" counts as pinned and shows the cancel label and icon; any other value,
            // including null, shows the pin option.
            if (_suggestInfo.isTop == "1")
            {
                btnTop.Text = LanguageFactory.GetStringByKey("TaskRecord_CancelPreTop");
                btnTop.PathData = TryFindResource("SetTopCancel") as Geometry;
            }
            else
            {
                btnTop.Text = LanguageFactory.GetStringByKey("TaskRecord_PreTop");
                btnTop.PathData = TryFindResource("SetTop") as Geometry;
            }

            // The rank control calls back into CloseScore and rankCtrl_SelScore, which both depend
            // on _suggestInfo set just above.
            rankCtrl.CloseAction = CloseScore;

            rankCtrl.SelScoreAction = rankCtrl_SelScore;
        }

        /// <summary>
        /// 评价模式
        /// </summary>
        public string SceneType
        {
            get { return (string)GetValue(SceneTypeProperty); }
            set { SetValue(SceneTypeProperty, value); }
        }

        /// <summary>
        /// 能否进行操作
        /// </summary>
        public bool EnableVisible
        {
            get { return (bool)GetValue(EnableVisibleProperty); }
            set { SetValue(EnableVisibleProperty, value); }
        }

        /// <summary>
        /// 删除项
        /// </summary>
        public event RoutedEventHandler DelSuggest
        {
            add { AddHandler(DelEvent, value); }
            remove { RemoveHandler(DelEvent, value); }
        }

        public event RoutedEventHandler DelReply
        {
            add { AddHandler(DelReplyEvent, value); }
            remove { RemoveHandler(DelReplyEvent, value); }
        }

        /// <summary>
        /// 置顶
        /// </summary>
        public event RoutedEventHandler TopSuggest
        {
            add { AddHandler(TopEvent, value); }
            remove { RemoveHandler(TopEvent, value); }
        }

        public event RoutedEventHandler SelScoreHanlder
        {
            add { AddHandler(SelScoreAction, value); }
            remove { RemoveHandler(SelScoreAction, value); }
        }

        /// <summary>
        /// 点评和回复操作
        /// </summary>
        public event RoutedEventHandler CommendHanlder
        {
            add { AddHandler(CommendAction, value); }
            remove { RemoveHandler(CommendAction, value); }
        }

        /// <summary>
        /// 点评显示
        /// </summary>
        public event RoutedEventHandler CommendShowHanlder
        {
            add { AddHandler(CommendShow, value); }
            remove { RemoveHandler(CommendShow, value); }
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                // The button's DataContext becomes Source, so handlers read e.Source as the item
                // to delete.
                var resp = (sender as Button).DataContext;

                var args = new RoutedEventArgs
                {
                    RoutedEvent = DelEvent,
                    Source = resp
                };
                RaiseEvent(args);
            }
        }

        private void btnTop_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button))
                return;
            // A plain Button that is not an AiButton passes the first check but stops here, since
            // the label and icon can only be set on an AiButton.
            var aiBtn = sender as AiButton;
            if (aiBtn == null)
                return;
            var resp = aiBtn.DataContext as SuggestInfo;
            if (resp == null)
                return;
            // Flips the state: "0" becomes "1"; any other value, such as "1" or null, becomes "0".
            // For isTop null the else branch runs, so the item ends up "0" with the pin label
            // shown.
            if (resp.isTop == "0")
            {
                resp.isTop = "1";
                aiBtn.Text = LanguageFactory.GetStringByKey("TaskRecord_CancelPreTop");
                aiBtn.PathData = TryFindResource("SetTopCancel") as Geometry;
            }
            else
            {
                resp.isTop = "0";
                aiBtn.Text = LanguageFactory.GetStringByKey("TaskRecord_PreTop");
                aiBtn.PathData = TryFindResource("SetTop") as Geometry;
            }

            var args = new RoutedEventArgs
            {
                RoutedEvent = TopEvent,
                Source = resp
            };
            RaiseEvent(args);
        }

        private void rankCtrl_SelScore(object selItem)
        {
            // Any other selected type is ignored and the score popup stays open.
            if (selItem is EvaluateItem)
            {
                var resp = selItem as EvaluateItem;

                //评语
                SubmitTopicSuggestReplyReq sp = new SubmitTopicSuggestReplyReq()
                {
                    suggestId = _suggestInfo.suggestId,
                    evaluateItemId = resp.itemId,
                    type = "4"
                };
                // The chosen item is stored on the local model before the event is raised, so the
                // displayed score changes even before a parent submits it.
                _suggestInfo.tearcherEvaluateItemId = resp.itemId;

                // When the logged-in account created this suggestion, the same item also counts as
                // the creator's self evaluation.
                if (_suggestInfo.creatorId == ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
                {
                    _suggestInfo.selfEvaluateItemId = resp.itemId;
                }

                var args = new RoutedEventArgs
                {
                    RoutedEvent = SelScoreAction,
                    Source = sp
                };
                RaiseEvent(args);
                // The popup is closed only after RaiseEvent returns, since routed event handlers
                // run synchronously.
                CloseScore();
            }
        }

        private void CloseScore()
        {
            btnScore.IsOpen = false;
        }

        private void btnCommendSure_Click(object sender, RoutedEventArgs e)
        {
            var content = replyContent.Text;
            // Only null or empty text is rejected; whitespace-only text passes the check.
            if (string.IsNullOrEmpty(content))
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_InputComment"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"),
                           ShowModes.OnlyOneButton);
                return;
            }
            // Type "2" marks a comment reply; the text goes through SignReplace before being sent.
            SubmitTopicSuggestReplyReq resp = new SubmitTopicSuggestReplyReq()
            {
                suggestId = _suggestInfo.suggestId,
                content = content.SignReplace(),
                type = "2"
            };
            var args = new RoutedEventArgs
            {
                RoutedEvent = CommendAction,
                Source = resp
            };
            RaiseEvent(args);
            // Closing the popup and clearing the box come after the event, so the input is
            // discarded even if a handler fails to submit it.
            btnCommend.IsOpen = false;
            replyContent.Text = "";
        }

        private void btnDelReply_Click(object sender, RoutedEventArgs e)
        {
            // Only a Cancel result stops here; any other result goes on to the deletion.
            if (MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_DeleteComment"), MsgButton.OkCancel,
                LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OnlyOneButton) == MsgResult.Cancel)
            {
                return;
            }

            if (!(sender is Button))
                return;
            // The DataContext may not be a SuggestReply, which leaves resp null.
            var resp = (sender as Button).DataContext as SuggestReply;

            GetSuggestReplyListResp reply = new GetSuggestReplyListResp();
            reply.suggestId = _suggestInfo.suggestId;
            // A single-item list is used so the event payload matches the reply-list response
            // shape.
            reply.replyList = new List<SuggestReply>() { resp };
            // The event is raised only when a reply was found; otherwise the confirmed click does
            // nothing.
            if (resp != null)
            {
                var args = new RoutedEventArgs
                {
                    RoutedEvent = DelReplyEvent,
                    Source = reply
                };
                RaiseEvent(args);
            }
        }

        private void UIElement_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var btn = sender as AiIcon;
            if (btn == null)
                return;
            // The clicked icon's Tag is expected to hold the FileExt to open.
            var file = btn.Tag as FileExt;
            if (file == null)
                return;
            // The extension is taken without its dot; files of the large historical relic format
            // open in online browse mode, all other formats in the resource library view.
            string ext = file.fileType.GetFileExtNonePoint();
            ResourceShowType showType = ResourceShowType.ResourcesLibrary;
            if (BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(ext)
                == FormatType.LargeHistoricalRelics)
            {
                showType = ResourceShowType.OnlineBrowse;
            }
            // Opens the loader as a dialog owned by the nearest ancestor Window.
            PlayerFactory.GetResourceLoader(file, ContextService.AddInDataCtx.Environment,
                showType, null, ResourceFlowEnum.PreparationTask).
                ShowAsDialog(this.GetAncestor<Window>(), ResourceJoint.ResourceLibrary, ResourceLevel.Default, true);
        }

        private void btnShowComment_Click(object sender, RoutedEventArgs e)
        {
            var args = new RoutedEventArgs
            {
                RoutedEvent = CommendShow,
                Source = _suggestInfo.suggestId
            };
            RaiseEvent(args);

            // Hidden after requesting the comments; btnHideComment_Click shows it again without
            // raising any event.
            btnShowComment.Visibility = Visibility.Collapsed;
        }

        private void btnHideComment_Click(object sender, RoutedEventArgs e)
        {
            btnShowComment.Visibility = Visibility.Visible;
        }

        private void btnCommentClose_Click(object sender, RoutedEventArgs e)
        {
            btnCommend.IsOpen = false;
        }
    }





}
