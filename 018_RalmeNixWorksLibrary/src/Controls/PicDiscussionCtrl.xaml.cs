/*
 * Displays one discussion entry and exposes two bubbling routed events, EditContentAction and
 * DelContentAction, for parents to subscribe to. Delete first asks for Yes/No confirmation. It
 * raises DelContentAction only on Yes, and only when the sender is a Button, carrying the button's
 * DataContext as the item.
 */
using System.Windows;
using System.Windows.Controls;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.UIResources.Enums;
using RalmeNix.GlobalLanguage;
namespace RalmeNix.WorksLibrary.Controls
{
    /// <summary>
    /// 课件讨论内容控件
    /// </summary>
    public partial class PicDiscussionCtrl : UserControl
    {
        #region 事件
        /// <summary>
        /// Bubble routing lets an ancestor such as a list handle edits for every entry with one
        /// handler.
        /// </summary>
        public static readonly RoutedEvent EditContentvent =EventManager.RegisterRoutedEvent(
            "EditContentAction", RoutingStrategy.Bubble, typeof (RoutedEventHandler), typeof (PicDiscussionCtrl));

        /// <summary>
        /// Registered under the name "DelContentAction", which the event wrapper below subscribes
        /// through.
        /// </summary>
        public static readonly RoutedEvent DelContentEvent =EventManager.RegisterRoutedEvent(
           "DelContentAction", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PicDiscussionCtrl));
        /// <summary>
        /// 编辑事件
        /// </summary>
        public event RoutedEventHandler EditContentAction
        {
            add { AddHandler(EditContentvent, value); }
            remove { RemoveHandler(EditContentvent, value); }
        }
        /// <summary>
        /// 删除事件
        /// </summary>
        public event RoutedEventHandler DelContentAction
        {
            add { AddHandler(DelContentEvent, value); }
            remove { RemoveHandler(DelContentEvent, value); }
        }
        #endregion
        public PicDiscussionCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The prompt text and the title come from language keys; answering No leaves the entry
        /// untouched.
        /// </summary>
        private void BtnDel_Click(object sender, RoutedEventArgs e)
        {
            MsgResult result = MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("WorksLibrary_ConfirmDeleteDiscuss"), MsgButton.YesNo,
                                       LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            if (result == MsgResult.Yes)
            {
                // Only a Button sender supplies the DataContext that identifies the entry, so
                // other senders raise nothing.
                if (sender is Button)
                {
                    Button s = (sender as Button);
                    object dataContext = s.DataContext;

                    // Source is set to the button's DataContext, the discussion item. Routing sets
                    // e.Source to this control, so handlers up the tree read the item from
                    // e.OriginalSource.
                    var args = new RoutedEventArgs()
                    {
                        RoutedEvent = DelContentEvent,
                        Source = dataContext
                    };
                    RaiseEvent(args);
                }

            }
        }
    }
}
