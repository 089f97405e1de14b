/*
 * Loading view for resources in the prepare environment; it accepts only a ResourceLoadViewModel
 * as DataContext and releases it in Dispose.
 */
using AddinService.Interface.ResourcePlayer.Component.Load;
using System.CodeDom.Compiler;
using System.Windows.Controls;
using RalmeNix.ResourcePlayer.ViewModel.Load;

namespace RalmeNix.ResourcePlayer.View.Load
{
	/// <summary>
	/// 备课环境资源加载界面
	/// </summary>
	public partial class ResourceLoadForPrepareView : UserControl, IResourceLoadView
	{
		public ResourceLoadForPrepareView()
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
			// Any other object is ignored, so a view model set earlier stays bound.
			if (viewModel is ResourceLoadViewModel)
			{
				DataContext = (ResourceLoadViewModel)viewModel;
			}
		}

		public void Dispose()
		{
			DataContext = null;
		}
	}
}
