/*
 * Hosts the cloud-file browser: a lazily loaded catalog tree on one side and a file list bound to
 * one static CloudFileViewModel shared by every instance of the view. The tree asks GetChildThemes
 * for children, which pulls root or child catalogs from that view model. A tree click sets the
 * selected catalog and refreshes the list. Dragging a file row starts a quote operation that stays
 * locked until the app-wide mouse-up message releases the mouse hook and cursor. A tips overlay
 * fades once, about ten seconds after construction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.CommonUIControl.AsyncTreeView;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.CloudFile.getCatalogList;
using RalmeNix.JsonModel.CloudFile.getFileList;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourceCenter.ViewModel;
using RalmeNix.ResourceCenter.ViewModel.CloudFile;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.ResourceCenter.View
{
    /// <summary>
    /// Interaction logic for CloudFileView.xaml
    /// </summary>
    public partial class CloudFileView : UserControl
    {
        /// <summary>
        /// Static so the static GetChildThemes callback can reach the same view model the view
        /// binds to as DataContext.
        /// </summary>
        private static readonly CloudFileViewModel ViewModel = new CloudFileViewModel();
        private bool _isLoaded;
        private bool _isMouseQuote;
        /// <summary>
        /// Interval is in milliseconds, so the tips hide about ten seconds after the view is
        /// created.
        /// </summary>
        private readonly Timer _timer = new Timer(10000);

        public CloudFileView()
        {
            InitializeComponent();
            var messangerService = CoreFactory.GetInstance().GetMessangerService();
            // Unregistering before registering leaves this instance with a single mouse-up
            // subscription, so DragResourceComplete runs once per release.
            messangerService.GetMessanger().UnRegister(SystemMsg.MSG_APPMOUSEUP, this);
            messangerService.GetMessanger().Register(SystemMsg.MSG_APPMOUSEUP, DragResourceComplate, this);
            ViewModel.OwnWindowService = new GetOwnWindowService(this);
            DataContext = ViewModel;

            InitTree();
            _timer.Elapsed += TimerElapsed;
            _timer.Start();
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a worker thread, so UI changes go through the
        /// Dispatcher. The handler detaches itself, so the tips are hidden only on the first tick
        /// even though the timer keeps running.
        /// </summary>
        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            _timer.Elapsed -= TimerElapsed;
            Dispatcher.BeginInvoke((Action) (() =>
            {
                var ani = new DoubleAnimation(1, 0, new Duration(TimeSpan.FromSeconds(1)));
                ShowTips.BeginAnimation(OpacityProperty, ani);
                ShowTips.Visibility = Visibility.Collapsed;
            }));
        }


        private void InitTree()
        {
            // The string "-1" is the root key: GetChildThemes treats any string parent as the root
            // request.
            AsynTreeView2_Sets.StartItemLoading("-1", LanguageFactory.GetStringByKey("ResourceCenter_VirtualNode"),
                GetChildThemes, "", false, false, false);
        }

        /// <summary>
        /// Returns null for a null parent, and an empty collection when the view model yields no
        /// children.
        /// </summary>
        public static IEnumerable<AsynTreeView3.MyObject> GetChildThemes(object fatherNode)
        {
            if (fatherNode != null)
            {
                List<Catalog> childs = null;
                Catalog catalog = null;
                if (fatherNode is string)
                {
                    if (ViewModel != null)
                    {
                        childs = ViewModel.InitTreeRoot();
                    }
                }
                else
                {
                    catalog = fatherNode as Catalog;
                    childs = ViewModel.GetChild(catalog);
                }

                var myObjects = new ObservableCollection<AsynTreeView3.MyObject>();
                if (childs != null)
                {
                    foreach (var child in childs)
                    {
                        if (catalog != null)
                        {
                            // Children inherit the parent's catalog type and get a slash-joined
                            // path. For example, parent path "docs" and child "img" give
                            // "docs/img". Root children keep the path they arrived with.
                            child.CatalogType = catalog.CatalogType;
                            child.path = catalog.path + "/" + child.catalogName;
                        }
                        // The Catalog is passed as the node's payload, which comes back as
                        // fatherNode when the node expands and as the TreeViewItem Tag on click.
                        myObjects.Add(new AsynTreeView3.MyObject(child.catalogName, child, "0", null, false));
                    }
                }
                return myObjects;
            }
            return null;
        }

        private void CloudFileView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // WPF can raise Loaded more than once, for example when the control is re-added to the
            // visual tree, so the file list is loaded only the first time.
            if (!_isLoaded)
            {
                _isLoaded = true;
                var vm = DataContext as CloudFileViewModel;
                if (vm != null)
                {
                    vm.FlashFileList();
                }
            }
        }

        /// <summary>
        /// Runs on the app-wide mouse-up message. It clears the drag lock so Grid_OnMouseMove can
        /// start a new quote.
        /// </summary>
        private void DragResourceComplate()
        {
            _isMouseQuote = false;
            MouseHook.FreeGlobalMouse();
            Mouse.OverrideCursor = null;
        }

        private void TxtSearch_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Only blank or whitespace text is handled here: it restores the full file list and
            // hides the search results and loading indicator. Non-blank text leaves these
            // visibilities unchanged.
            if (string.IsNullOrEmpty(TxtSearch.Text.Trim()))
            {
                CloudFileViewModel vm = DataContext as CloudFileViewModel;
                if (vm != null)
                {
                    vm.AllFilesVisiable = Visibility.Visible;
                    vm.SearchFilesVisiable = Visibility.Collapsed;
                    vm.LoadingVisiable = Visibility.Collapsed;
                }
            }
        }

        private void AsynTreeView2_Sets_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var node = AsynTreeView2_Sets.asynTree.SelectedItem as TreeViewItem;
            if (node != null && ViewModel != null)
            {
                // If the Tag is not a Catalog, SelectedCatalog becomes null, but the list is still
                // refreshed.
                ViewModel.SelectedCatalog = node.Tag as Catalog;
                ViewModel.FlashFileList();
            }
        }

        private void AsynTreeView2_Sets_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Marking the double click handled stops it from bubbling to ancestor elements.
            e.Handled = true;
        }

        private void Grid_OnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && _isMouseQuote == false)
            {
                // Presses that start on the row's split button, a border or a path shape do not
                // start a drag.
                if (e.OriginalSource.GetType() == typeof (AiSplitButton) ||
                    e.OriginalSource.GetType() == typeof (Border) ||
                    e.OriginalSource is System.Windows.Shapes.Path)
                    return;
                var grid = sender as Grid;
                if (grid == null || grid.DataContext == null)
                    return;
                var cloudFileInfo = grid.DataContext as CloudFileInfo;
                if (cloudFileInfo == null)
                    return;
                // The lock is set before the command runs, so further mouse moves during the same
                // press do not start another quote.
                _isMouseQuote = true;
                BusinessFactory.GetInstance().GetResourceIconService().SetCurPathFromType((cloudFileInfo.format));
                var viewModel = DataContext as CloudFileViewModel;
                if (viewModel == null)
                {
                    return;
                }
                _isMouseQuote = true;
                viewModel.ListQuoteCommand.Execute(SearceFiles.SelectedItem);
            }
        }
        private void Grid_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double click opens the row's file. A single press does nothing here.
            if (e.ClickCount == 2)
            {
                var grid = sender as Grid;
                if (grid == null || grid.DataContext == null)
                    return;
                var cloudFileInfo = grid.DataContext as CloudFileInfo;
                if (cloudFileInfo == null)
                    return;
                ViewModel.ListBrowseCommand.Execute(cloudFileInfo);
            }
        }
    }
}
