/*
 * Code-behind for the magnifier settings panel, bound to the toolbar's magnify view model. When
 * the ratio slider reaches a value that differs from the view model's current ratio index, it
 * refreshes the cursor and logs a magnifier-ratio operation.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Enum;
using RalmeNix.TeacherCenter.ViewModel.SubView;

using System;
using System.Windows;
using System.Windows.Controls;
using AddinService.Interface.BusinessCommon;

namespace RalmeNix.TeacherCenter.View.SubView
{
	/// <summary>
	/// Interaction logic for MagnifyConfigView.xaml
	/// </summary>
	public partial class MagnifyConfigView
	{
		private readonly MagnifyConfigViewModel _vm;
		private readonly AiDesktopWindow _desktopWindow;
        private readonly ITeachService _teachBiz = BusinessFactory.GetInstance().GeTeachService();

		public MagnifyConfigView(AiDesktopWindow win)
		{
			this.InitializeComponent();
			this._desktopWindow = win;
			this._vm = this._desktopWindow.ToolbarViewModel.MagnifyConfig;
			this.DataContext = this._vm;
		}

		private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<Double> e)
		{
			if (this._vm == null)
			{
				return;
			}

			// The slider value is compared with the index within 0.1. With CurrentRatioIndex 2, a
			// new value of 2.0 returns early, while 3.0 refreshes and logs.
			if (Math.Abs(this._vm.CurrentRatioIndex - e.NewValue) < 0.1)
			{
				return;
			}

			this._desktopWindow.RefreshCursor();
            this._teachBiz.SysTeachLogRecord(OperateEnum.MagnifierRatio, TeacherCenterBootstrapper.TeacherContext);
		}
	}
}
