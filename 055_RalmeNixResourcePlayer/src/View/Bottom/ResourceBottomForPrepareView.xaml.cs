/*
 * Code-behind for the bottom bar in the prepare environment. It binds to a
 * ResourceBottomForPrepareViewModel and passes two messenger messages to it: the reference message
 * goes to the view model's DragResourceComplate, and the global mouse-up goes to its MouseUp.
 */
using System.CodeDom.Compiler;
using System.Windows;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.ResourcePlayer.Component.Bottom;
using AddinService.Message;
using RalmeNix.Core;
using RalmeNix.ResourcePlayer.ViewModel.Bottom;

namespace RalmeNix.ResourcePlayer.View.Bottom
{
	/// <summary>
	/// 备课环境下的电子独立资源的底部View
	/// </summary>
	public partial class ResourceBottomForPrepareView : IResourceBottomView
	{
		public ResourceBottomForPrepareView()
		{
			InitializeComponent();

			var messangerService = CoreFactory.GetInstance().GetMessangerService();
			var messager = messangerService.GetMessanger();

			// Any earlier registration of this instance for the message is removed before the
			// handler is added; the mouse-up message follows the same pattern.
			messager.UnRegister(SystemMsg.MSG_REFERENCE,this);
			messager.Register(SystemMsg.MSG_REFERENCE, DragResourceComplate, this);

			messager.UnRegister(SystemMsg.MSG_APPMOUSEUP, this);
			messager.Register(SystemMsg.MSG_APPMOUSEUP, GlobleMouseUp, this);
		}

		public void Dispose()
		{
			DataContext = null;
		}

		public void SetViewModel(object viewModel)
		{
			// A view model of any other type is ignored, and the current DataContext stays as it
			// was.
			if (viewModel is ResourceBottomForPrepareViewModel)
			{
				DataContext = (ResourceBottomForPrepareViewModel)viewModel;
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
			return ResourceEnvironment.LocalPrepare;
		}


		/// <summary>
		/// 拖拽资源完成
		/// </summary>
		private void DragResourceComplate()
		{
			// After Dispose the DataContext is null, so the cast yields null and late messages do
			// nothing; GlobleMouseUp behaves the same way.
			var viewModel = DataContext as ResourceBottomForPrepareViewModel;
			if (viewModel != null) viewModel.DragResourceComplate();
		}

		/// <summary>
		/// 全局鼠标松开
		/// </summary>
		private void GlobleMouseUp()
		{
			var viewModel = DataContext as ResourceBottomForPrepareViewModel;
			if (viewModel != null) viewModel.MouseUp();
		}
	}
}
