/*
 * Code-behind for a resource side bar. A star rating selection is sent to the view model's
 * SubmitComment, and a double click on an item's border opens that item through the view model's
 * OpenResourceCommand.
 */
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.ResourcePlayer.ViewModel.SideBar;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalmeNix.ResourcePlayer.View.SideBar
{
    /// <summary>
    /// ResourceSideBarView.xaml 的交互逻辑
    /// </summary>
    public partial class ResourceSideBarView : UserControl
    {
        public ResourceSideBarView()
        {
            InitializeComponent();
            StarRatingControl.StartSelectChange += StarRatingControl_StartSelectChange;
        }

        /// <summary>
        /// The event's OriginalSource is cast to string and passed on as the comment value.
        /// </summary>
        void StarRatingControl_StartSelectChange(object sender, RoutedEventArgs e)
        {
            (DataContext as ResourceSideBarViewModel).SubmitComment((string) e.OriginalSource);
        }

        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                Border clickedBorder = sender as Border;
                if (clickedBorder == null || clickedBorder.DataContext == null)
                {
                    return;
                }
                var clickedItem = clickedBorder.DataContext as resource;
                var resourceSideBarViewModel = DataContext as ResourceSideBarViewModel;
                if (resourceSideBarViewModel != null)
                {
                    // A window service built from this view is assigned just before the command
                    // runs. clickedItem is passed even when the border's data is not a resource,
                    // in which case it is null.
                    resourceSideBarViewModel.OwnWindowService = new LaunchMVVM.ViewModel.GetOwnWindowService(this);
                    resourceSideBarViewModel.OpenResourceCommand.Execute(clickedItem);
                }
            }
        }
    }
}
