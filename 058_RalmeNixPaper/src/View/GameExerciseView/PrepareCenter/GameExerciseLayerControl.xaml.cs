/*
 * Overlay layer that forwards mouse-down on its border to OnBdLayerMouseDown, passing the original
 * sender and event args through, so a parent can react to clicks on the layer.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace RalmeNix.Paper.View.GameExerciseView.PrepareCenter
{
    /// <summary>
    /// GameExerciseLayerControl.xaml  的交互逻辑
    /// </summary>
    public partial class GameExerciseLayerControl : UserControl
    {
        public GameExerciseLayerControl()
        {
            InitializeComponent();
        }

        public event MouseButtonEventHandler OnBdLayerMouseDown;
        private void BdLayer_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (OnBdLayerMouseDown != null)
            {
                OnBdLayerMouseDown(sender, e);
            }
        }
    }
}
