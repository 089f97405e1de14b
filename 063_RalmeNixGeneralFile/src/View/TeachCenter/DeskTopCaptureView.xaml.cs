/*
 * Shows a desktop capture as the view's background. SetViewModel pulls a bitmap out of the view
 * model's resource info. When the view loads, it crops the top-left part of that bitmap to the
 * size of the content grid and paints the result as an image brush. Dispose drops the bitmap
 * reference.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using RalmeNix.GeneralFile.ViewModel.TeachCenter;

namespace RalmeNix.GeneralFile.View.TeachCenter
{
    /// <summary>
    /// DeskTopCaptureView.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(UsageEnvironment = ResourceEnvironment.USE_IN_INTERACTION,TypeHot = HotType.DeskTopCapture, ShowType = ResourceShowType.Normal)]
    public partial class DeskTopCaptureView: UserControl, IResourceView
    {
        private BitmapSource _bmpSource;

        public DeskTopCaptureView()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            _bmpSource = null;
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            var vm = viewModel as DeskTopCaptureViewModel;
            // If the view model, its resource info or add info is missing, or Reserve is not a
            // BitmapSource, no bitmap is kept and the load step does nothing.
            if (vm != null && vm.ResourceInfo != null && vm.ResourceInfo.AddInfo != null)
            {
                _bmpSource = vm.ResourceInfo.AddInfo.Reserve as BitmapSource;
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        private void DeskTopCaptureView_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_bmpSource == null)
            {
                return;
            }
            // The crop starts at the origin and takes the grid's actual size with fractions cut
            // off. A 1920x1080 capture in an 800.6x600 grid shows pixels 0–799 by 0–599.
            var cbmp = new CroppedBitmap(_bmpSource, new Int32Rect()
            {
                X = 0,
                Y = 0,
                Width = (int) GridContent.ActualWidth,
                Height = (int) GridContent.ActualHeight
            });
            this.Background = new ImageBrush(cbmp);
        }
    }
}
