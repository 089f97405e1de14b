/*
 * Hosts the subject tool panel. Construction calls RegisterMsg, which fetches the messenger from
 * the core factory. Dispose calls UnRegisterMsg, which fetches it again.
 */
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.Core;
using RalmeNix.TeacherCenter.Controls;
using RalmeNix.UIResources.Controls;

using System.Windows.Controls;

namespace RalmeNix.TeacherCenter.View.SubView
{
	/// <summary>
	/// SubjectToolSubView.xaml 的交互逻辑
	/// </summary>
	public partial class SubjectToolSubView : UserControl
	{
		public SubjectToolSubView()
		{
			this.InitializeComponent();
			this.RegisterMsg();
		}

		public void RegisterMsg()
		{
			IMessanger msger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
		}

		public void UnRegisterMsg()
		{
			IMessanger msg = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
		}

		public void Dispose()
		{
			this.UnRegisterMsg();
		}
	}
}
