/*
 * Shows one suggestion taken from its DataContext and turns the user's actions on it into routed
 * events for a host to handle. Loading refreshes SceneType, sets the pin button's text and icon
 * from isTop, and wires the embedded rankCtrl's close and score callbacks. Unloading unhooks those
 * callbacks and clears the child content. Most actions build a payload and raise it as the
 * RoutedEventArgs Source, so handlers must read the data from Source rather than from the sender.
 * Scores and comments share SubmitTopicSuggestReplyReq and are told apart by type "4" and "2".
 * Clicking an attachment icon opens the file through the teach-center media loader.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.Resource;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.TeachCenter;
using AddinService.Model.SystemConfig;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.JsonModel.Topic.GetSuggestReplyList;
using RalmeNix.JsonModel.Topic.GetTopicSuggestList;
using RalmeNix.JsonModel.Topic.SubmitTopicSuggestReply;
using RalmeNix.TaskRecord.Service;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;


namespace RalmeNix.TaskRecord.Controls.View
{
    #region Class Member Declarations

    /// <summary>
    /// TeachSuggestListControl.xaml 的交互逻辑
    /// </summary>
    public partial class TeachSuggestListControl
    {
        /// <summary>
        /// Captured from DataContext on each load. The score, comment, reply-delete and
        /// show-comment handlers read it, and it stays null if the DataContext is not a
        /// SuggestInfo.
        /// </summary>
        private SuggestInfo _suggestInfo;


        /// <summary>
        /// Evaluated once at type initialization. It uses the topic evaluate mode, or else the
        /// ModeController value of the A_Topic module settings.
        /// </summary>
        public static readonly DependencyProperty SceneTypeProperty =
            DependencyProperty.Register("SceneType", typeof (string), typeof (TeachSuggestListControl),
                new PropertyMetadata(BusinessFactory.GetInstance().GetEvaluateService().TopicEvaluateMode ??
                                     ContextService.AddInDataCtx.SystemConfig
                                         .PreparationConfig.ModuleSettings[ModuleKey.A_Topic].FunctionSettings[
                                             FunctionKey.ModeController].KeyValue));

        public static readonly DependencyProperty EnableVisibleProperty =
            DependencyProperty.Register("EnableVisible", typeof (bool), typeof (TeachSuggestListControl),
                new PropertyMetadata(true));

        /// <summary>
        /// Direct routing means only handlers attached to this control receive it. Source is the
        /// DataContext of the clicked delete button.
        /// </summary>
        public static readonly RoutedEvent DelEvent =
            EventManager.RegisterRoutedEvent("DelSuggest", RoutingStrategy.Direct,
                typeof (RoutedEventHandler),
                typeof (TeachSuggestListControl));

        /// <summary>
        /// Unlike the other events this one bubbles, so ancestors can handle it as well. Source is
        /// a GetSuggestReplyListResp holding the suggestId and a single reply.
        /// </summary>
        public static readonly RoutedEvent DelReplyEvent =
            EventManager.RegisterRoutedEvent("DelReply", RoutingStrategy.Bubble,
                typeof (RoutedEventHandler),
                typeof (TeachSuggestListControl));

        /// <summary>
        /// Source is the SuggestInfo with its isTop flag already flipped.
        /// </summary>
        public static readonly RoutedEvent TopEvent =
            EventManager.RegisterRoutedEvent("TopSuggest", RoutingStrategy.Direct,
                typeof (RoutedEventHandler),
                typeof (TeachSuggestListControl));

        /// <summary>
        /// Source is a SubmitTopicSuggestReplyReq with type "4", carrying the suggestId and the
        /// chosen evaluateItemId.
        /// </summary>
        public static readonly RoutedEvent SelScoreAction =
            EventManager.RegisterRoutedEvent("SelScoreHanlder", RoutingStrategy.Direct,
                typeof (RoutedEventHandler),
                typeof (TeachSuggestListControl));

        /// <summary>
        /// Source is a SubmitTopicSuggestReplyReq with type "2", carrying the suggestId and the
        /// comment text.
        /// </summary>
        public static readonly RoutedEvent CommendAction =
            EventManager.RegisterRoutedEvent("CommendHanlder", RoutingStrategy.Direct,
                typeof (RoutedEventHandler),
                typeof (TeachSuggestListControl));

        /// <summary>
        /// Source is the suggestId string.
        /// </summary>
        public static readonly RoutedEvent CommendShow =
            EventManager.RegisterRoutedEvent("CommendShowHanlder", RoutingStrategy.Direct,
                typeof (RoutedEventHandler),
                typeof (TeachSuggestListControl));

        #endregion //Class Member Declarations

        public TeachSuggestListControl()
        {
            this.InitializeComponent();
            // Unloaded detaches both handlers. A control that is unloaded and then loaded again
            // does not rerun this setup.
            Loaded += TeachSuggestListControl_Loaded;
            Unloaded += TeachSuggestListControl_Unloaded;
        }

        private void TeachSuggestListControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Overwrites the registered default with the current mode on every load, so a later
            // mode change is picked up when the item is shown; a null mode keeps the default.
            SceneType =
                BusinessFactory.GetInstance().GetEvaluateService().TopicEvaluateMode ??
                (string)SceneTypeProperty.DefaultMetadata.DefaultValue;
            // Everything that follows depends on the DataContext being a SuggestInfo. Otherwise
            // the pin button and the rankCtrl callbacks are left unset.
            _suggestInfo = DataContext as SuggestInfo;
            if (_suggestInfo == null)
            {
                return;
            }
            // "1" means pinned, so the button offers to cancel pinning. Any other value, including
            // null, offers to pin. If the icon resource is not found, PathData becomes null.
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
            // These delegates connect the score popup's content back to this control. The unload
            // handler clears them again.
            rankCtrl.CloseAction = CloseScore;
            rankCtrl.SelScoreAction = rankCtrl_SelScore;
        }

        public bool EnableVisible
        {
            get { return (bool)GetValue(EnableVisibleProperty); }
            set { SetValue(EnableVisibleProperty, value); }
        }

        public string SceneType
        {
            get { return (string)GetValue(SceneTypeProperty); }
            set { SetValue(SceneTypeProperty, value); }
        }

        #region event RoutedEventHandler DelSuggest

        public event RoutedEventHandler DelSuggest
        {
            add { AddHandler(DelEvent, value); }
            remove { RemoveHandler(DelEvent, value); }
        }

        #endregion //event RoutedEventHandler DelSuggest

        #region event RoutedEventHandler DelReply

        public event RoutedEventHandler DelReply
        {
            add { AddHandler(DelReplyEvent, value); }
            remove { RemoveHandler(DelReplyEvent, value); }
        }

        #endregion //event RoutedEventHandler DelReply

        #region event RoutedEventHandler TopSuggest

        public event RoutedEventHandler TopSuggest
        {
            add { AddHandler(TopEvent, value); }
            remove { RemoveHandler(TopEvent, value); }
        }

        #endregion //event RoutedEventHandler TopSuggest

        #region event RoutedEventHandler SelScoreHanlder

        public event RoutedEventHandler SelScoreHanlder
        {
            add { AddHandler(SelScoreAction, value); }
            remove { RemoveHandler(SelScoreAction, value); }
        }

        #endregion //event RoutedEventHandler SelScoreHanlder

        #region event RoutedEventHandler CommendHanlder

        public event RoutedEventHandler CommendHanlder
        {
            add { AddHandler(CommendAction, value); }
            remove { RemoveHandler(CommendAction, value); }
        }

        #endregion //event RoutedEventHandler CommendHanlder

        #region event RoutedEventHandler CommendShowHanlder

        public event RoutedEventHandler CommendShowHanlder
        {
            add { AddHandler(CommendShow, value); }
            remove { RemoveHandler(CommendShow, value); }
        }

        #endregion //event RoutedEventHandler CommendShowHanlder

        private void BtnDel_OnClick(object sender, RoutedEventArgs e)
        {
            // Source is whatever DataContext the clicked button inherits, not necessarily
            // _suggestInfo.
            if (sender is Button)
            {
                var button = sender as Button;
                object data = button.DataContext;
                var previewListEvent = new RoutedEventArgs
                {
                    RoutedEvent = DelEvent,
                    Source = data
                };
                RaiseEvent(previewListEvent);
            }
        }

        /// <summary>
        ///     置顶提议
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnTop_OnClick(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button))
            {
                return;
            }
            var button = sender as Button;
            var suggestInfo = button.DataContext as SuggestInfo;
            if (suggestInfo == null)
            {
                return;
            }
            // Acts as a toggle: "0" becomes "1", and any other value, null included, becomes "0".
            // The flag is changed in place before the event is raised, so handlers see the new
            // state.
            if (suggestInfo.isTop == "0")
            {
                suggestInfo.isTop = "1";
                button.Content = LanguageFactory.GetStringByKey("TaskRecord_CancelPreTop");
            }
            else
            {
                suggestInfo.isTop = "0";
                button.Content = LanguageFactory.GetStringByKey("TaskRecord_PreTop");
            }
            var previewListEvent = new RoutedEventArgs
            {
                RoutedEvent = TopEvent,
                Source = suggestInfo
            };
            RaiseEvent(previewListEvent);
        }

        private void CloseScore()
        {
            btnScore.IsOpen = false;
        }

        /// <summary>
        /// A selection that is not an EvaluateItem is ignored and the popup stays open.
        /// </summary>
        private void rankCtrl_SelScore(object selItem)
        {
            if (selItem is EvaluateItem)
            {
                var currEvaluateItem = selItem as EvaluateItem;
                var req = new SubmitTopicSuggestReplyReq();
                req.suggestId = _suggestInfo.suggestId;
                req.evaluateItemId = currEvaluateItem.itemId;
                req.type = "4";

                // The teacher evaluation id is always updated. The self evaluation id changes only
                // when the suggestion's creatorId equals the logged-in user's account. Both
                // updates happen on the local model before the event is raised.
                _suggestInfo.tearcherEvaluateItemId = currEvaluateItem.itemId;
                if (_suggestInfo.creatorId == ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
                {
                    _suggestInfo.selfEvaluateItemId = currEvaluateItem.itemId;
                }
                var args = new RoutedEventArgs
                {
                    RoutedEvent = SelScoreAction,
                    Source = req
                };

                RaiseEvent(args);
                // The popup closes only after the handlers have run.
                btnScore.IsOpen = false;
            }
        }

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var btn = sender as AiIcon;
            if (btn == null)
            {
                return;
            }
            // The attachment to open travels in the icon's Tag. Senders that are not an AiIcon, or
            // that carry no FileExt, are ignored.
            var oriFile = btn.Tag as FileExt;
            if (oriFile == null)
            {
                return;
            }
            var fileType = FileUtils.GetFileExtNonePoint(oriFile.fileType);
            ResourceShowType showType = ResourceShowType.Normal;
            // Picture formats open in PicBoard mode, and every other format opens in Normal mode.
            if (BusinessFactory.GetInstance()
                .GetResourceTypeService()
                .GetFormatTypeByExt(fileType) == FormatType.Picture)
            {
                showType = ResourceShowType.PicBoard;
            }
            CoreFactory.GetInstance()
                    .GetServiceFactory<ITeachCenterService>()
                    .LoadMedia(oriFile, showType, null, ResourceJoint.TopicView, ResourceLevel.High);
        }

        private void BtnCommendSure_OnClick(object sender, RoutedEventArgs e)
        {
            string content = this.replyContent.Text;
            // Empty or null text shows a prompt and keeps the popup open without raising anything.
            // Whitespace-only text passes this check.
            if (string.IsNullOrEmpty(content))
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_InputComment"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                return;
            }

            // Reads _suggestInfo, so this depends on the Loaded handler having captured a
            // SuggestInfo.
            var req = new SubmitTopicSuggestReplyReq();
            req.suggestId = _suggestInfo.suggestId;
            req.content = content;
            req.type = "2";
            var args = new RoutedEventArgs();
            args.RoutedEvent = CommendAction;
            args.Source = req;
            RaiseEvent(args);
            // The popup is closed and the text cleared only after the event has been raised.
            btnCommend.IsOpen = false;
            this.replyContent.Text = "";
        }

        /// <summary>
        /// 删除评议
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDelReply_OnClick(object sender, RoutedEventArgs e)
        {
            // Confirmation comes before the sender is even checked. Only Cancel aborts, so any
            // other result goes on.
            if (MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_DeleteComment"), MsgButton.OkCancel,
                    LanguageFactory.GetStringByKey("GlobalLanguage_Prompt")) ==
                MsgResult.Cancel)
            {
                return;
            }

            if (!(sender is Button))
            {
                return;
            }
            var button = sender as Button;
            var reply = button.DataContext as SuggestReply;
            // The response type is reused as a container for the suggestId plus a single-element
            // reply list. If the button's DataContext is not a SuggestReply, nothing is raised.
            var req = new GetSuggestReplyListResp();
            req.suggestId = _suggestInfo.suggestId;
            req.replyList = new System.Collections.Generic.List<SuggestReply> { reply };
            if (reply != null)
            {
                var args = new RoutedEventArgs
                {
                    RoutedEvent = DelReplyEvent,
                    Source = req
                };

                RaiseEvent(args);
            }
        }

        private void BtnMenuClose_OnClick(object sender, RoutedEventArgs e)
        {
            btnCommend.IsOpen = false;
        }

        private void btnShowComment_Click(object sender, RoutedEventArgs e)
        {
            var args = new RoutedEventArgs
            {
                RoutedEvent = CommendShow,
                Source = _suggestInfo.suggestId
            };
            RaiseEvent(args);
            // The show button stays hidden until btnHideComment makes it visible again. Hiding
            // raises no event.
            btnShowComment.Visibility = Visibility.Collapsed;
        }

        private void btnHideComment_Click(object sender, RoutedEventArgs e)
        {
            btnShowComment.Visibility = Visibility.Visible;
        }

        private void TeachSuggestListControl_Unloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            Loaded -= TeachSuggestListControl_Loaded;
            Unloaded -= TeachSuggestListControl_Unloaded;
            // Clearing the callbacks stops rankCtrl from calling back into this control. Emptying
            // the grid and both borders then detaches the content they hosted.
            rankCtrl.CloseAction = null;
            rankCtrl.SelScoreAction = null;
            gridContent.Children.Clear();
            bdEva.Child = null;
            bdScore.Child = null;
        }
    }

}
