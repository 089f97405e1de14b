/*
 * Runs the control's waiting storyboard on its image while the image is visible, and stops it when
 * it is hidden.
 */
namespace RalmeNix.CustomControls.Progress
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    /// <summary>
    /// WaitingProgress.xaml 的交互逻辑
    /// </summary>
    public partial class WaitingProgress : UserControl
    {
        private readonly Storyboard story;
        public WaitingProgress()
        {
            this.InitializeComponent();
            // This is read after InitializeComponent has loaded the resources; the cast yields
            // null if the resource is not a Storyboard.
            story = this.Resources["waiting"] as Storyboard;
        }

        private void Image_Loaded_1(object sender, RoutedEventArgs e)
        {

        }

        private void Image_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if ((bool)e.NewValue)
                {
                    // Passing true makes the storyboard controllable, which the later Stop call on
                    // the same image relies on.
                    story.Begin(this.image, true);
                }
                else
                {
                    story.Stop(this.image);
                }
            }));
        }
    }
}
