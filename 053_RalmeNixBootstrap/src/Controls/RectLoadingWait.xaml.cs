/*
 * Plays the storyboard resource named StoryboardAdd whenever this control becomes visible. The
 * handler quietly returns if the sender is not a UserControl or the resource cannot be found.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace RalmeNix.Bootstrap.Controls
{
    /// <summary>
    /// RectLoadingWait.xaml 的交互逻辑
    /// </summary>
    public partial class RectLoadingWait
    {
        public RectLoadingWait()
        {
            InitializeComponent();
        }

        private void RectLoadingWait_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UserControl userControl = sender as UserControl;
            if (userControl == null)
            {
                return;
            }
            Storyboard storyboardAdd = TryFindResource("StoryboardAdd") as Storyboard;
            if (storyboardAdd == null)
            {
                return;
            }
            if (userControl.Visibility == Visibility.Visible)
            {
                // RepeatBehavior(3) sets an iteration count, so each time the control turns
                // visible the storyboard runs three full passes and then stops.
                storyboardAdd.RepeatBehavior = new RepeatBehavior(3);
                storyboardAdd.Begin();
            }
        }
    }
}
