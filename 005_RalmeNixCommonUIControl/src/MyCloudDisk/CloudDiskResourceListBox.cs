/*
 * A ListBox whose item containers are ResourceListBoxItem instances seeded with the list's current
 * ResourceTotalNum, ResourcePageIndex and AiReMoveVisibility values. It also relays paging
 * requests from a MoreDataControl named "PeriodScrollView" in its visual tree through its own
 * OnEventPaging event. The values are copied once, when each container is created, and the scroll
 * view is hooked while containers are being generated.
 */
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using MelroRex.LaunchUtils;
using System.Windows;
using System.Windows.Controls;


namespace RalmeNix.CommonUIControl.MyCloudDisk {
    public class CloudDiskResourceListBox : ListBox
    {
        static CloudDiskResourceListBox()
        {
            // AiReMoveVisibility defaults to Visible; the two int properties have no metadata, so
            // they default to 0.
            AiReMoveVisibilityProperty = DependencyProperty.Register("AiReMoveVisibility", typeof(Visibility), typeof(CloudDiskResourceListBox), new PropertyMetadata(Visibility.Visible));
            ResourceTotalNumProperty = DependencyProperty.Register("ResourceTotalNum", typeof(int), typeof(CloudDiskResourceListBox));
            ResourcePageIndexProperty = DependencyProperty.Register("ResourcePageIndex", typeof(int), typeof(CloudDiskResourceListBox));
            // Makes WPF look up this type's own default style instead of the plain ListBox style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CloudDiskResourceListBox), new FrameworkPropertyMetadata(typeof(CloudDiskResourceListBox)));
        }

        public static readonly DependencyProperty AiReMoveVisibilityProperty;
        public static readonly DependencyProperty ResourceTotalNumProperty;
        public static readonly DependencyProperty ResourcePageIndexProperty;

        public Visibility AiReMoveVisibility
        {
            get { return (Visibility)GetValue(AiReMoveVisibilityProperty); }
            set { SetValue(AiReMoveVisibilityProperty, value); }
        }

        public int ResourceTotalNum
        {
            get { return (int)GetValue(ResourceTotalNumProperty); }
            set { SetValue(ResourceTotalNumProperty, value); }
        }

        public int ResourcePageIndex
        {
            get { return (int)GetValue(ResourcePageIndexProperty); }
            set { SetValue(ResourcePageIndexProperty, value); }
        }


        protected override DependencyObject GetContainerForItemOverride()
        {
            ResourceListBoxItem item = new ResourceListBoxItem();
            item.ResourceTotalNum = ResourceTotalNum;
            item.ResourcePageIndex = ResourcePageIndex;
            item.AiReMoveVisibility = AiReMoveVisibility;
            // This lookup runs for every generated container. Removing the handler before adding
            // it keeps it attached at most once, so each paging event is relayed once however many
            // items exist. If the scroll view is not found yet, this call subscribes nothing.
            MoreDataControl sv = VisualTreeUtils.GetChildObject<MoreDataControl>(this, "PeriodScrollView");
            if (sv != null)
            {
                sv.EventPaging -= PeriodScrollView_EventPaging;
                sv.EventPaging += PeriodScrollView_EventPaging;
            }
            return item;
        }

        public event EventShowMoreHandler OnEventPaging;

        /// <summary>
        /// Passes the event args on unchanged; when nothing has subscribed to OnEventPaging, the
        /// event is dropped.
        /// </summary>
        private void PeriodScrollView_EventPaging(EventShowMoreArg e)
        {
            if (OnEventPaging != null)
            {
                OnEventPaging(e);
                return;
            }
        }
    }
}
