/*
 * Hosts the material library tabs and builds each tab's page only when that tab is first selected.
 * The constructor starts a background check that can reveal the cloud file tab. The Loaded handler
 * picks the first tab from a shared context flag. The selection handler then records the chosen
 * page's Tag in the shared context and passes it to the page's view model. Both the Loaded handler
 * and the selection handler read or write the same ContextService.AddInDataCtx state.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.BusinessCommon;
using RalmeNix.ResourceCenter.Service;
using RalmeNix.ResourceCenter.ViewModel;

namespace RalmeNix.ResourceCenter.View.MaterialLibrary
{
    /// <summary>
    /// MaterialLibraryView.xaml 的交互逻辑
    /// </summary>
    public partial class MaterialLibraryView : UserControl
    {
        /// <summary>
        /// Runs the cloud-disk module check off the UI thread. Only its DoWork handler is attached,
        /// so nothing reacts when the work completes or fails.
        /// </summary>
        private readonly BackgroundWorker _worker;
        public MaterialLibraryView()
        {
            InitializeComponent();
            _worker = new BackgroundWorker() { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            _worker.DoWork += _worker_DoWork;
            // Starts the check as soon as the control is built, before it is loaded. The check can
            // therefore finish before or after the Loaded handler runs.
            _worker.RunWorkerAsync();
            this.Loaded += MaterialLibraryView_Loaded;
        }

        private void MaterialLibraryView_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared flag is set, the "my resources" tab is collapsed and the sync tab is
            // selected in its place. Otherwise the "my resources" tab is made visible and
            // selected. Either way, one tab is selected whenever the control loads.
            if (ResourceCenter.Service.ContextService.AddInDataCtx._hideMyResourceTabItem)
            {
                this.MyTableItem.Visibility = Visibility.Collapsed;
                this.SyncTableItem.IsSelected = true;
            }
            else
            {
                this.MyTableItem.Visibility = System.Windows.Visibility.Visible;
                this.MyTableItem.IsSelected = true;
            }
        }

        /// <summary>
        /// Runs on a worker thread, so any change to UI elements must go through the Dispatcher.
        /// </summary>
        private void _worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (BusinessFactory.GetInstance().GetCloudDiskLoginService().HasCloudDiskModule())
                {
                    // Invoke blocks the worker until the UI thread has run the change. Touching
                    // CloudFileTableItem directly from this thread would throw a cross-thread
                    // exception.
                    this.Dispatcher.Invoke((Action)(() => this.CloudFileTableItem.Visibility = System.Windows.Visibility.Visible));
                }
            }
            catch (Exception ex)
            {
                // A failed check is logged and swallowed. The cloud tab then keeps whatever
                // visibility the markup gives it.
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, ex.StackTrace, ex.Message, "云盘登陆");
            }
        }

        /// <summary>
        /// Each tab's page is created on its first selection and reused on later selections, so a
        /// page's state survives switching away and back. Only one branch can match the single
        /// selected item. If none matches, element stays null and nothing is recorded.
        /// </summary>
        public void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.MateriaLibraryTab.SelectedValue == null)
            {
                return;
            }

	        FrameworkElement element = null;
	        if (this.MateriaLibraryTab.SelectedValue.Equals(this.MyTableItem))
	        {
	            if (this.MyTableItem.Content == null)
	            {
	                this.MyTableItem.Content = new MyResourceView();
	            }
	            element = this.MyTableItem.Content as FrameworkElement;
	        }
			
	        if (this.MateriaLibraryTab.SelectedValue.Equals(this.SyncTableItem))
	        {
	            if (this.SyncTableItem.Content == null)
	            {
	                this.SyncTableItem.Content = new SynchronizationResourceView();
	            }

	            element = this.SyncTableItem.Content as FrameworkElement;
	        }
			
	        if (this.MateriaLibraryTab.SelectedValue.Equals(this.SpecialTableItem))
	        {
	            if (this.SpecialTableItem.Content == null)
	            {
	                this.SpecialTableItem.Content = new SpecialPageView() ;
	            }

	            element = this.SpecialTableItem.Content as FrameworkElement;
	        }

	        if (this.MateriaLibraryTab.SelectedValue.Equals(this.CloudFileTableItem))
            {
                if (this.CloudFileTableItem.Content == null)
                {
                    this.CloudFileTableItem.Content = new CloudFileView();
                }

                element = this.CloudFileTableItem.Content as FrameworkElement;
            }

	        // The page's Tag feeds both the shared _selectTabItem value and the view model's
	        // ItemSelected call. A page with no Tag updates neither.
	        if (element != null)
	        {
	            if (element.Tag != null)
	            {
	                ContextService.AddInDataCtx._selectTabItem = element.Tag.ToString();
	            }

	            ITableItemViewModel obj = element.DataContext as ITableItemViewModel;
	            if (obj != null && element.Tag != null)
	            {
	                obj.ItemSelected(element.Tag.ToString());
	            }
	        }
			
	        // SelectionChanged is a bubbling routed event. Marking it handled stops it from
	        // reaching enclosing selectors. The null check lets callers invoke this method
	        // directly with no event args.
	        if (e != null)
            {
                e.Handled = true;
            }
        }
    }
}
