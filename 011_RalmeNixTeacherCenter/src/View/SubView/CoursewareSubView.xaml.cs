/*
 * Lists the current lesson package's resources and opens the chosen one as courseware. The
 * constructor picks a starting index from where the default PPT sits in the list. Selecting an
 * item, or calling ReturnToCourseware from outside, first leaves desk mode if it is active. It
 * then resets the desktop window and loads the resource at the remembered index through the teach
 * centre service. The index is kept between calls, so a call with no argument reopens the last
 * opened resource.
 */
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;

using AddinService.Interface.Context;
using AddinService.Interface.TeachCenter;

using RalmeNix.Core;
using RalmeNix.TeacherCenter.Enum;

using MelroRex.LaunchUtils;

using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace RalmeNix.TeacherCenter.View.SubView
{
	/// <summary>
	/// Interaction logic for CoursewareSubView.xaml
	/// </summary>
	public partial class CoursewareSubView
	{
		#region 成员变量

		/// <summary>
		/// Position in resourceList of the resource to open. It starts at 0 and is kept whenever
		/// ReturnToCourseware gets an index outside the list.
		/// </summary>
		private int _iRecentIndex;
		private readonly AiDesktopWindow _desktopWindow;

		#endregion

		public CoursewareSubView(AiDesktopWindow win)
		{
			this.InitializeComponent();
			this._desktopWindow = win;

			// When there is no default PPT, no package or no resources, the index stays at 0.
			if (TeacherCenterBootstrapper.TeacherContext.DefaultPpt == null || TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage == null ||
				!CollectionUtils.IsNotEmpty(TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.resourceList))
			{
				return;
			}

			// IndexOf returns -1 when the default PPT is not in the list, so the first item
			// is used instead.
			this._iRecentIndex =
				TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.resourceList.IndexOf(TeacherCenterBootstrapper.TeacherContext.DefaultPpt);
			if (this._iRecentIndex < 0) this._iRecentIndex = 0;
		}

		private void CoursewareSubView_OnLoaded(object sender, RoutedEventArgs e)
		{
			// The list is bound only on the first load; later loads leave an existing ItemsSource
			// untouched.
			if (this.LvCourseware.ItemsSource == null && TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage != null)
			{
				this.LvCourseware.ItemsSource = TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.resourceList;
			}

			// Clearing the selection lets the same item be picked again and still raise
			// SelectionChanged. The change to -1 that this causes is ignored by the handler.
			this.LvCourseware.UnselectAll();
		}

		public void ReturnToCourseware(int index = -1)
		{
			if (TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage == null || TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.resourceList == null ||
				!TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.resourceList.Any())
			{
				return;
			}

			if (TeacherCenterBootstrapper.TeacherContext.TeachState == TeachState.OnDesk)
			{
				this._desktopWindow.ChbDeskSystemImpl(false);
			}

			this._desktopWindow.Reset(true);
			// The bounds check keeps bad indexes out. With 4 resources, 0 to 3 are accepted, while
			// 4 or the default -1 keep the previous index.
			if (index >= 0 && index <= TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.resourceList.Count - 1)
			{
				this._iRecentIndex = index;
			}

			ITeachCenterService teachCenterService = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
			teachCenterService.LoadMedia(TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.resourceList[this._iRecentIndex], ResourceShowType.Control,
				null, ResourceJoint.Courseware, ResourceLevel.Normal);
		}

		private void LvCourseware_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// A SelectedIndex of -1 comes from UnselectAll or a cleared selection, so nothing is
			// opened.
			if (this.LvCourseware.SelectedIndex == -1) return;
			this.ReturnToCourseware(this.LvCourseware.SelectedIndex);
		}
	}
}
