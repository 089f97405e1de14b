/*
 * Sets up a picture viewer whose view model is built from the given child task. Once loaded, it
 * shows the previous and next buttons only when LstRank holds more than one item and collapses
 * them for zero or one.
 */
using RalmeNix.ResourcePush.ViewModel.RatioViewModel;
using System.Windows;
using AddinService.Model.TeachTask;

namespace RalmeNix.ResourcePush.Control
{
    /// <summary>
    /// PictrueShow.xaml 的交互逻辑
    /// </summary>
    public partial class PictrueShow
    {
        public PictrueShow(TeachChildTaskInfo childTaskInfo)
        {
            InitializeComponent();
              this.DataContext = new PictureShowViewModel(childTaskInfo);
        }

        private void PictrueShow_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (LstRank.Items.Count > 1)
            {
                BtnPrevious.Visibility = Visibility.Visible;
                BtnNext.Visibility = Visibility.Visible;
            }
            else
            {
                BtnPrevious.Visibility = Visibility.Collapsed;
                BtnNext.Visibility = Visibility.Collapsed;
            }
        }


    }
}
