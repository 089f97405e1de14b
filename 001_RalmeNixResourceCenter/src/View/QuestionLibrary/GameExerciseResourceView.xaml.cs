/*
 * Shows the game exercise resource list with the scene and type filters of its screen control
 * hidden. It gives a NewResourceViewModel a window service for this control once loaded, and
 * reports a fixed tab number.
 */
using System.Windows;
using System.Windows.Controls;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourceCenter.ViewModel;

namespace RalmeNix.ResourceCenter.View.QuestionLibrary
{
	/// <summary>
	/// GameExerciseResourceView.xaml 的交互逻辑
	/// </summary>
    public partial class GameExerciseResourceView : UserControl
	{
		public GameExerciseResourceView()
		{
            this.InitializeComponent();
		    // Hides the scene and type filter grids inside ScreenControl for this view only.
		    ScreenControl.gridScene.Visibility = Visibility.Collapsed;
		    ScreenControl.gridType.Visibility = Visibility.Collapsed;
		}

	    private void GameExerciseResourceView_OnLoaded(object sender, RoutedEventArgs e)
	    {
	        NewResourceViewModel viewModel = this.DataContext as NewResourceViewModel;
	        if (viewModel != null)
	        {
	            // The service is attached only when the DataContext is a NewResourceViewModel. Any
	            // other context is ignored.
	            viewModel.OwnWindowService = new GetOwnWindowService(this);
	        }
	    }

	    public string GetTabItemNo { get { return "5"; } }
	}
}
