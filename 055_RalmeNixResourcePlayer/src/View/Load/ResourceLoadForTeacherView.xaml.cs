/*
 * Loading view for resources in the teaching environment; once it is loaded it enlarges its
 * progress bar and cancel button when the host is narrow.
 */
using AddinService.Interface.ResourcePlayer.Component.Load;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using AddinService.Model.Resource;

namespace RalmeNix.ResourcePlayer.View.Load
{
	/// <summary>
	/// 授课界面加载资源界面
	/// </summary>
	public partial class ResourceLoadForTeacherView : UserControl, IResourceLoadView
	{
		public ResourceLoadForTeacherView()
		{
			InitializeComponent();
		}

		private void ResourceLoadForTeacherView_OnLoaded(object sender, RoutedEventArgs e)
		{
			//针对触摸屏，将加载界面进度条放大一些
			if (this.ActualWidth < 550)
			{
				this.ProgressBarResource.Width = this.ActualWidth * 0.8; 
				this.ButtonCancel.Width = 108;
				this.ButtonCancel.Height = 50;
			}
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
			// Unlike the other load views, any object is accepted as DataContext without a type
			// check.
			DataContext = viewModel;
		}

		public void Dispose()
		{
			DataContext = null;
		}
	}
}
