/*
 * A TabControl whose item containers are AiTabItem. It adds three header-panel properties for its
 * default style to bind, plus a visit history list. AiTabItem.Selected adds to that list through
 * its Parent when it is set to true.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalmeNix.UIResources.Controls
{
    public class AiTabControl : TabControl
    {
        /// <summary>
        /// Spelled as registered. The name string, the property wrapper and any style setter must
        /// all use HeadPanelThinkness.
        /// </summary>
        public static readonly DependencyProperty HeadPanelThinknessProperty =
            DependencyProperty.Register("HeadPanelThinkness", typeof(Thickness), typeof(AiTabControl), new PropertyMetadata(default(Thickness)));

        public static readonly DependencyProperty HeadPanelHeightProperty =
            DependencyProperty.Register("HeadPanelHeight", typeof(int), typeof(AiTabControl), new PropertyMetadata(0));

        public static readonly DependencyProperty HeadPanelBackgroundProperty =
            DependencyProperty.Register("HeadPanelBackground", typeof(Brush), typeof(AiTabControl), new PropertyMetadata(null));

        protected ObservableCollection<AiTabItem> _tabVisitedHistory;
        /// <summary>
        /// Created on first read. AiTabItem.Selected adds an entry on each attempt to select a tab,
        /// so one tab can appear many times.
        /// </summary>
        public ObservableCollection<AiTabItem> TabVisitedHistory
        {
            get
            {
                if (_tabVisitedHistory == null)
                {
                    _tabVisitedHistory = new ObservableCollection<AiTabItem>();
                }

                return _tabVisitedHistory;
            }
        }


        /// <summary>
        /// Points the default style lookup at this type, so theme resources keyed by AiTabControl
        /// apply.
        /// </summary>
        static AiTabControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiTabControl), new FrameworkPropertyMetadata(typeof(AiTabControl)));
        }

        public AiTabControl()
        {
            Loaded += AiTabControl_Loaded;
        }

        void AiTabControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
        

        public Thickness HeadPanelThinkness
        {
            set { SetValue(HeadPanelThinknessProperty, value); }
            get { return (Thickness)GetValue(HeadPanelThinknessProperty); }
        }

        public int HeadPanelHeight
        {
            set { SetValue(HeadPanelHeightProperty, value); }
            get { return (int)GetValue(HeadPanelHeightProperty); }
        }

        public Brush HeadPanelBackground
        {
            set { SetValue(HeadPanelBackgroundProperty, value); }
            get { return (Brush)GetValue(HeadPanelBackgroundProperty); }
        }
        
        /// <summary>
        /// Items that are not already AiTabItem are wrapped in a new AiTabItem; an AiTabItem placed
        /// in Items is used as its own container.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new AiTabItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is AiTabItem;
        }
    }
}
