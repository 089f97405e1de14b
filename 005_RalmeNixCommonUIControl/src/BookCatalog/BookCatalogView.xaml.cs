/*
 * A single shared control shows a book's catalog tree bound to a shared view model and can be
 * moved into any host grid. Clicking a tree node toggles it as the current catalog, drilling down
 * through first children on the same page before selecting; after each click the view model's
 * ModifyCatalog runs. Double-clicking a node or clicking the cover opens a resource browser
 * dialog, except for user-defined books, which only get a message.
 */
using static AddinService.Interface.CoreService;
using AddinService.Model.ResourcePlayer;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalmeNix.CommonUIControl.BookCatalog
{
    public partial class BookCatalogView : UserControl
    {
        /// <summary>
        /// Created on the first GetInstance call; later calls return the same object.
        /// </summary>
        private static BookCatalogView _instance;

        public static BookCatalogView GetInstance()
        {
            return _instance ?? (_instance = new BookCatalogView());
        }

        private readonly BookCatalogViewModel _viewModel;

        private BookCatalogView()
        {
            InitializeComponent();
            _viewModel = BookCatalogViewModel.GetInstance();
            DataContext = _viewModel;
        }

        /// <summary>
        /// Moves the shared view into gridParent. The target grid is cleared first, so when there
        /// is no book it is left empty and the view stays where it was.
        /// </summary>
        public static void AppendTo(Grid gridParent)
        {
            if (gridParent == null) return;
            gridParent.Children.Clear();

            var view = GetInstance();
            if (view != null)
            {
                if (!view.HasBook()) return;

                var parent = view.Parent;
                // A WPF element can have only one parent, so the view is detached by clearing its
                // previous grid, which also removes that grid's other children. Only a Grid parent
                // is handled this way.
                if (parent != null && parent is Grid)
                {
                    ((Grid)parent).Children.Clear();
                    VisualTreeUtils.GetChildObjects<BookCatalogView>(parent);
                }
            }
            if (view != null) gridParent.Children.Add(view);
        }

        public bool HasBook()
        {
            // True only when the view model exists and BookId is non-empty.
            return _viewModel != null && !string.IsNullOrEmpty(_viewModel.BookId);
        }

        private void TeachingMaterialTree_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var frameworkElement = e.OriginalSource as FrameworkElement;
            if (frameworkElement == null) return;

            var item = frameworkElement.DataContext as BookNode;
            if (item == null) return;

            // Clicking the node that is already current deselects and collapses it and clears the
            // current catalog. Any other node is selected through CheckChildNode.
            if (item.CatalogNode == _viewModel.CurCatalogInfo)
            {
                _viewModel.CurCatalogInfo = null;

                item.IsSelected = false;
                item.IsExpanded = false;

                e.Handled = true;
            }
            else
            {
                // Passed by ref, so item may be replaced by a descendant, and the descendant's
                // CatalogNode becomes current.
                CheckChildNode(ref item);

                _viewModel.CurCatalogInfo = item.CatalogNode;
            }
            _viewModel.ModifyCatalog();
        }

        private void TeachingMaterialTree_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Log.Write(Log.LogType.Gui, " #####   e.ClickCount    b:" + e.ClickCount);
            // isUserDefinedBook is compared as the string "1". User-defined books cannot be
            // browsed, so only a message is shown.
            if (_viewModel.CurrentBook.isUserDefinedBook == 1.ToString())
            {
                MsgBoxService.ShowMsg("自定义教材不支持浏览操作", "提示", UIResources.Enums.ShowModes.OK);
            }
            else
            {
                if (e.Source == null) return;
                var tree = e.Source as AiTreeView;

                if (tree == null || tree.SelectedItem == null) return;
                var source = e.OriginalSource;
                // Double-clicks on the scroll viewer or a grid background, rather than a node, are
                // ignored.
                if (source is AiScrollViewer || source is Grid) return;
                var parentWindow = VisualTreeUtils.GetAncestor<Window>(this);
                var resourceType = new ResourceMetaType()
                {
                    TypeHot = AddinService.Enum.Resource.HotType.Normal,
                    ShowType = AddinService.Enum.Resource.ResourceShowType.CatalogBrowse,
                    UageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.PrepareNow
                };
                var param = new PrepareLogInfo
                {
                    bookId = _viewModel.CurrentBook.bookId,
                    catalogId = _viewModel.CurrentBook.catalogId
                };
                // The dialog is opened with the Scheme, Courseware and Doc joints combined as
                // flags.
                PlayerFactory.GetResourceLoader(resourceType, param).ShowAsDialog(parentWindow,
                     AddinService.Enum.ResourcePlayer.ResourceJoint.Scheme |
                     AddinService.Enum.ResourcePlayer.ResourceJoint.Courseware |
                     AddinService.Enum.ResourcePlayer.ResourceJoint.Doc);
                var item = TeachingMaterialTree.SelectedItem as BookNode;
                CheckChildNode(ref item);

                _viewModel.CurCatalogInfo = item.CatalogNode;
                _viewModel.ModifyCatalog();
            }
        }

        /// <summary>
        /// Descends while the first child starts on the same page, expanding each level but leaving
        /// it unselected, and selects the first node whose first child's page differs or that has
        /// no children. Example: chapter page 5 &gt; section page 5 &gt; leaf page 5 with no
        /// children ends with the leaf selected and node pointing to it.
        /// </summary>
        private void CheckChildNode(ref BookNode node)
        {
            if (node.Nodes == null || !(node.Nodes.Count > 0))
            {
                node.IsExpanded = true;
                node.IsSelected = true;
            }
            else
            {
                if (node.CatalogNode.pageNum != node.Nodes[0].CatalogNode.pageNum)
                {
                    node.IsExpanded = true;
                    node.IsSelected = true;
                }
                else
                {
                    node.IsExpanded = true;
                    node.IsSelected = false;
                    node = node.Nodes[0];
                    CheckChildNode(ref node);
                }
            }
        }

        /// <summary>
        /// Releases the shared view model and unbinds it. The static field still holds this view,
        /// so GetInstance later returns it with no DataContext.
        /// </summary>
        public void Dispose()
        {
            _viewModel.Dispose();
            DataContext = null;
        }

        /// <summary>
        /// Re-applies the current catalog; does nothing when there is no view model.
        /// </summary>
        public void UpdataCurrentCatalog()
        {
            if (_viewModel == null) return;
            _viewModel.ModifyCatalog();
        }

        private void BookCoverOnClick(object sender, MouseButtonEventArgs e)
        {
            if (_viewModel.CurrentBook.isUserDefinedBook == 1.ToString())
            {
                MsgBoxService.ShowMsg("自定义教材不支持浏览操作", "提示", UIResources.Enums.ShowModes.OK);
            }
            else
            {
                // The cover opens the browser at the book's first catalog entry, so catalogList
                // must have at least one element.
                var param = new PrepareLogInfo
                {
                    bookId = _viewModel.CurrentBook.bookId,
                    catalogId = _viewModel.CurrentBook.catalogList[0].catalogId
                };
                var resourceType = new ResourceMetaType()
                {
                    TypeHot = AddinService.Enum.Resource.HotType.Normal,
                    ShowType = AddinService.Enum.Resource.ResourceShowType.CatalogBrowse,
                    UageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.PrepareNow
                };
                var parentWindow = VisualTreeUtils.GetAncestor<Window>(this);
                PlayerFactory.GetResourceLoader(resourceType, param).ShowAsDialog(parentWindow,
                    AddinService.Enum.ResourcePlayer.ResourceJoint.Scheme |
                    AddinService.Enum.ResourcePlayer.ResourceJoint.Courseware |
                    AddinService.Enum.ResourcePlayer.ResourceJoint.Doc);
            }
        }

        /// <summary>
        /// Loaded fires again each time the view re-enters the visual tree, for example after
        /// AppendTo moves it.
        /// </summary>
        private void BookCatalogView_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_viewModel == null) return;
            _viewModel.Loaded();
        }
    }
}
