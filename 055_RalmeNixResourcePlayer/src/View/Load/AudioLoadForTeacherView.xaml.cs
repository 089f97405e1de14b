/*
 * Loading view for audio resources in the teaching environment; it binds to a
 * ResourceLoadViewModel and offers a close button that closes its hosting window.
 */
using System.CodeDom.Compiler;
using MelroRex.LaunchUtils;
using System.Windows;
using System.Windows.Controls;
using AddinService.Interface.ResourcePlayer.Component.Load;
using AddinService.Model.Resource;

namespace RalmeNix.ResourcePlayer.View.Load
{
	/// <summary>
	/// 授课环境音频资源加载界面
	/// </summary>
	public partial class AudioLoadForTeacherView : UserControl, IResourceLoadView
	{
		public AudioLoadForTeacherView()
		{
			InitializeComponent();
		}

		public UserControl GetUIObject()
		{
			return this;
		}

		/// <summary>
		/// 设置ViewModel
		/// </summary>
		/// <param name="viewModel"></param>
		public void SetViewModel(object viewModel)
		{
			if (viewModel is ViewModel.Load.ResourceLoadViewModel)
			{
				DataContext = viewModel;
			}
		}

		public void Dispose()
		{
			DataContext = null;
		}
		
		private void ButtonClose_OnCloseClick(object sender, RoutedEventArgs e)
		{
			// Walks up the visual tree to the hosting Window and closes it; if the control is not
			// inside a window, the click does nothing.
			var window = VisualTreeUtils.GetParentObject<Window>(this, "");
			if (window != null)
			{
				window.Close();
			}
		}
	}
}
