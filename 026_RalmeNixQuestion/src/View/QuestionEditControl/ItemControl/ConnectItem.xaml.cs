/*
 * Code-behind for a connect-item editor row. It has two bool dependency properties, IsShowLeft and
 * IsShowRight, for the XAML to bind to. Its add and delete button click handlers pass each click
 * on unchanged to the OnBtnAddItem and OnBtnDeleteItem events for a subscriber to act on.
 */
using System.Windows;
using System.Windows.Controls;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using RalmeNix.Question.Service;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.Question.View.QuestionEditControl.ItemControl
{ 
    /// <summary>
    /// 连连看
    /// </summary>
    public partial class ConnectItem
    {
        /// <summary>
        /// Registered with metadata that gives no default value, so the property reads false until
        /// it is set or bound.
        /// </summary>
        public static readonly DependencyProperty IsShowLeftProperty = DependencyProperty.Register("IsShowLeft", typeof(bool), typeof(ConnectItem), new UIPropertyMetadata());

        public bool IsShowLeft
        {
            get
            {
                return (bool) GetValue(IsShowLeftProperty);
            }
            set
            {
                SetValue(IsShowLeftProperty, value);
            }
        }

        public static readonly DependencyProperty IsShowRightProperty = DependencyProperty.Register("IsShowRight", typeof(bool), typeof(ConnectItem), new UIPropertyMetadata());

        public bool IsShowRight
        {
            get
            {
                return (bool) GetValue(IsShowRightProperty);
            }
            set
            {
                SetValue(IsShowRightProperty, value);
            }
        }

        public event RoutedEventHandler OnBtnAddItem;

        /// <summary>
        /// Forwards the original sender and event args to OnBtnAddItem; when no handler is attached
        /// the click does nothing.
        /// </summary>
        private void BtnAddItem_OnClick(object sender, RoutedEventArgs e)
        {
            if (OnBtnAddItem != null)
            {
                OnBtnAddItem(sender, e);
            }
        }

        public event RoutedEventHandler OnBtnDeleteItem;

        /// <summary>
        /// Same pass-through as the add handler, but for OnBtnDeleteItem.
        /// </summary>
        private void BtnDeleteItem_OnClick(object sender, RoutedEventArgs e)
        {
            if (OnBtnDeleteItem != null)
            {
                OnBtnDeleteItem(sender, e);
            }
        }

        public ConnectItem()
        {
            InitializeComponent();
        }
    }
}
