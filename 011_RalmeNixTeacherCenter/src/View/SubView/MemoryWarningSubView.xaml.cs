/*
 * Shows the low-memory warning: the localized texts and the used-memory percentage are written
 * when the control loads. After that, every new percentage is shown at once.
 */
using System.Windows;
using System.Windows.Controls;

using static RalmeNix.GlobalLanguage.LanguageFactory;

namespace RalmeNix.TeacherCenter.View.SubView
{
	/// <summary>
	/// MemoryWarningSubView.xaml 的交互逻辑
	/// </summary>
	public partial class MemoryWarningSubView : UserControl
	{
		private int _usedMemoryPercent;
		public int UsedMemoryPercent
		{
			get
			{
				return this._usedMemoryPercent;
			}
			set
			{
				this._usedMemoryPercent = value;
				// Before the control is loaded the value is only stored; the Loaded handler then
				// writes it.
				if (this.IsLoaded)
				{
                    // The percentage is shown with a percent sign, e.g. 85 becomes "85%".
                    this.UsedMemPecent.Text = this._usedMemoryPercent + "%";
				}
			}
		}

		public MemoryWarningSubView()
		{
			this.InitializeComponent();
		}

        private void MemoryWarnningCtrl_OnLoaded(object sender, RoutedEventArgs e)
		{
            this.CurrentMemoryUsage.Text = LanguageKeys.GlobalLanguage_CurrentMemoryUsage;
            this.UsedMemPecent.Text = this._usedMemoryPercent + "%";
            this.LowMemoryMsg.Text = LanguageKeys.GlobalLanguage_LowMemoryMsg;
		}
	}
}
