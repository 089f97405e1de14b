/*
 * Code-behind for the pen settings panel. It binds the panel to the brush settings held by the
 * desktop window's toolbar view model. Every pen, colour or line-type change asks the window to
 * redraw its cursor so the pointer matches the new pen. Picking a pen also writes a teaching log
 * entry through the teach service. The cancel button removes the newest stroke from the window's
 * ink canvas.
 */
using AddinService.Interface.BusinessCommon;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Enum;
using RalmeNix.TeacherCenter.ViewModel.SubView;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BrushConfigViewModel = RalmeNix.TeacherCenter.ViewModel.SubView.BrushConfigViewModel;

namespace RalmeNix.TeacherCenter.View.SubView
{
	/// <summary>
	/// BrushConfigView.xaml 的交互逻辑
	/// </summary>
	public partial class BrushConfigView : UserControl
	{
		private readonly AiDesktopWindow _desktopWindow;
		private readonly BrushConfigViewModel _vm;
        /// <summary>
        /// The field initializer fetches the teach service once per view instance, before the
        /// constructor body runs.
        /// </summary>
        private readonly ITeachService _teachBiz = BusinessFactory.GetInstance().GeTeachService();

		public BrushConfigView(AiDesktopWindow win)
		{
			this.InitializeComponent();
			this._desktopWindow = win;
			// The view model comes from the window's toolbar and is not created here, so changes
			// made in this panel are seen by the window too.
			this._vm = win.ToolbarViewModel.BrushConfig;
			this.DataContext = this._vm;
		}

		//钢笔
		internal void rbPainter_Click(object sender, RoutedEventArgs e)
		{
			// Marking the click handled stops routed handlers further up the tree from acting on
			// it again.
			e.Handled = true;
			this._desktopWindow.RefreshCursor();
            this._teachBiz.SysTeachLogRecord(OperateEnum.ChoosdBrush, TeacherCenterBootstrapper.TeacherContext);
		}

		//荧光笔
		private void rbLightPainter_Click(object sender, RoutedEventArgs e)
		{
			e.Handled = true;
			this._desktopWindow.RefreshCursor();
            // The pen and the highlighter log the same ChoosdBrush operation, so the log entry
            // does not show which one was picked.
            this._teachBiz.SysTeachLogRecord(OperateEnum.ChoosdBrush, TeacherCenterBootstrapper.TeacherContext);
		}

		//Cancel
		private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
		{
			e.Handled = true;
			int count = this._desktopWindow.InkCanvasContent.Strokes.Count;
			if (count < 1)
			{
				return;
			}

			// Removing at count - 1 drops the most recently added stroke. With 3 strokes, index 2
			// goes; with 0 strokes the guard above returns.
			this._desktopWindow.InkCanvasContent.Strokes.RemoveAt(count - 1);
		}

		//改变笔的颜色
		private void LvColors_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// If the selection changes while InitializeComponent runs, _vm is still unassigned, so
			// this check skips that early event.
			if (this._vm == null)
			{
				return;
			}

			// The picked palette entry (an ARGB string) becomes the pen's colour.
			var color = LvColors.SelectedItem as string;
			if (color != null)
			{
				this._vm.CurrentColor = (Color)ColorConverter.ConvertFromString(color);
			}
			// The cursor is refreshed even when the selection was cleared and no colour was
			// applied.
			this._desktopWindow.RefreshCursor();
		}

		private void LvLineType_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (this._vm == null)
			{
				return;
			}

			// Only the cursor is refreshed here; this handler does not write the line type itself.
			this._desktopWindow.RefreshCursor();
		}
	}
}
