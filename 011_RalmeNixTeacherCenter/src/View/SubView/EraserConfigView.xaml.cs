/*
 * Code-behind for the eraser settings panel, bound to the toolbar's eraser view model. It
 * refreshes the window cursor when the erase mode or eraser size changes, and logs mode choices
 * through the teach service. The clear button wipes the window's strokes and removes the eraser's
 * top effect from the toolbar. It then marks the eraser as not working and refreshes the cursor.
 */
using AddinService.Interface.BusinessCommon;

using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Enum;
using RalmeNix.TeacherCenter.Controls;
using RalmeNix.TeacherCenter.ViewModel.SubView;
using RalmeNix.UIResources.Controls;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace RalmeNix.TeacherCenter.View.SubView
{
	/// <summary>
	/// Interaction logic for EraserConfigView.xaml
	/// </summary>
	public partial class EraserConfigView
	{
		private readonly AiDesktopWindow _desktopWindow;
        private readonly ITeachService _teachBiz = BusinessFactory.GetInstance().GeTeachService();
		
		public EraserConfigView(AiDesktopWindow win)
		{
			this.InitializeComponent();
			this._desktopWindow = win;
			// The view model is shared with the window's toolbar, so size and mode set here are
			// the ones the window reads.
			EraserConfigViewModel viewModel = win.ToolbarViewModel.EraserConfig;
			this.DataContext = viewModel;
		}

        private void BulkRub_OnClick(object sender, RoutedEventArgs e)
		{
			e.Handled = true;
			this._desktopWindow.RefreshCursor();
            this._teachBiz.SysTeachLogRecord(OperateEnum.ChooseEraser, TeacherCenterBootstrapper.TeacherContext);
		}

        private void DotRub_OnClick(object sender, RoutedEventArgs e)
		{
			e.Handled = true;
			this._desktopWindow.RefreshCursor();
            // Bulk and dot erasing log the same ChooseEraser operation.
            this._teachBiz.SysTeachLogRecord(OperateEnum.ChooseEraser, TeacherCenterBootstrapper.TeacherContext);
		}

		private void ButtonClear_OnClick(object sender, RoutedEventArgs e)
		{
			e.Handled = true;
			if (this._desktopWindow != null)
			{
				this._desktopWindow.ClearStrokes(false);
                this._desktopWindow.RemoveTopEffect(AddinService.Enum.Business.ToolBarButtons.Eraser);
				this._desktopWindow.ToolbarViewModel.IsEraserWorking = false;
				// The cursor is refreshed last, so it reflects IsEraserWorking having been set to
				// false.
				this._desktopWindow.RefreshCursor();
			}
		}

		/// <summary>
		/// The slider's value change is handled here so the eraser cursor size follows the slider
		/// while it moves.
		/// </summary>
		private void SldVerSize_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<Double> e)
		{
			EraserConfigViewModel vm = this.DataContext as EraserConfigViewModel;
			if (vm == null)
			{
				return;
			}

			// When the bound rate still equals the old value within 0.1, the view model has not
			// taken the change yet, so the slider value is pushed to it before the cursor refresh.
			if (Math.Abs(vm.EraserShapeRate - e.OldValue) < 0.1)
			{
				DependencyObject slider = sender as DependencyObject;
				// If the sender is not a dependency object or its Value has no binding, nothing is
				// pushed and only the cursor is refreshed.
				BindingExpression binding = slider == null ? null : BindingOperations.GetBindingExpression(slider, RangeBase.ValueProperty);
				if (binding != null)
				{
					binding.UpdateSource();
				}
			}

			// This runs whether or not the source was updated above, so the cursor redraws on
			// every slider change.
			this._desktopWindow.RefreshCursor();
		}
	}
}
