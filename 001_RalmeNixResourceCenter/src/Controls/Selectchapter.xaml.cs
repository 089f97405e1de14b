/*
 * Chapter-selection panel that hands its work to a SelectChapeterViewModel taken from DataContext.
 * On load it asks the view model for the catalog list, and each tree selection change is passed on
 * to SelectChange. Submit only closes the hosting window, since the selection has already reached
 * the view model as it changed. Clear and Cancel first call ClearSelect or CancelSelect and then
 * close the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace RalmeNix.ResourceCenter.Controls
{
    /// <summary>
    /// 选择教材章节 Selectchapter.xaml 的交互逻辑
    /// </summary>
    public partial class Selectchapter : UserControl
    {
        public Selectchapter()
        {
            this.InitializeComponent();
            // Fetching on Loaded rather than in the constructor lets DataContext be assigned after
            // construction. Loaded can fire again when the control is reloaded, and GetCatalogList
            // is then called again.
            this.Loaded += new RoutedEventHandler(Selectchapter_Loaded);
        }

        private void Selectchapter_Loaded(object sender, RoutedEventArgs e)
        {
            // Any other or missing DataContext leaves the tree unfilled.
            if (this.DataContext != null && this.DataContext is SelectChapeterViewModel)
            {
                (this.DataContext as SelectChapeterViewModel).GetCatalogList();
            }
        }

        /// <summary>
        /// 提交
        /// </summary>
        private void OnSubmit(object sender, RoutedEventArgs e)
        {
            // GetWindow returns null when the control is not hosted in a window, and then nothing
            // is closed.
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                window.Close();
            }
        }

        /// <summary>
        /// 清除
        /// </summary>
        private void OnClear(object sender, RoutedEventArgs e)
        {
            SelectChapeterViewModel viewModel = this.DataContext as SelectChapeterViewModel;
            if (viewModel != null)
            {
                viewModel.ClearSelect();
            }
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                window.Close();
            }
        }
        /// <summary>
        /// 取消
        /// </summary>
        private void OnCancel(object sender, RoutedEventArgs e)
        {
            SelectChapeterViewModel viewModel = this.DataContext as SelectChapeterViewModel;
            if (viewModel != null)
            {
                viewModel.CancelSelect();
            }
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                window.Close();
            }
        }

        /// <summary>
        /// 选择树树节点更改，改变viewModel数据
        /// </summary>
        private void TeachingMaterialTree_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            SelectChapeterViewModel viewModel = this.DataContext as SelectChapeterViewModel;
            if (viewModel != null)
            {
                // Without a view model the selection change is ignored.
                viewModel.SelectChange(this.TeachingMaterialTree.SelectedItem);
            }
        }

    }
}
