/*
 * Code-behind for the bottom bar in the teaching environment; it holds a
 * ResourceBottomForTeachViewModel as DataContext and reports LocalTeaching as its environment.
 */
using System.CodeDom.Compiler;
using System.Windows;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.ResourcePlayer.Component.Bottom;
using RalmeNix.ResourcePlayer.ViewModel.Bottom;

namespace RalmeNix.ResourcePlayer.View.Bottom
{
	/// <summary>
	/// 授课环境下的底部区域
	/// </summary>
	public partial class ResourceBottomForTeachView : IResourceBottomView
	{
		public ResourceBottomForTeachView()
		{
			InitializeComponent();
		}

		public void Dispose()
		{
			DataContext = null;
		}

		public void SetViewModel(object viewModel)
		{
			// A view model of any other type is ignored and leaves the DataContext unchanged;
			// Dispose clears it.
			if (viewModel is ResourceBottomForTeachViewModel)
			{
				DataContext = (ResourceBottomForTeachViewModel)viewModel;
			}
		}

		public FrameworkElement GetUIObject()
		{
			return this;
		}

		/// <summary>
		/// 返回此资源的播放环境
		/// </summary>
		/// <returns></returns>
		public ResourceEnvironment GetEnvironment()
		{
			return ResourceEnvironment.LocalTeaching;
		}
	}
}
