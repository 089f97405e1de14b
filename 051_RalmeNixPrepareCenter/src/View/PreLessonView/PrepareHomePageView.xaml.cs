/*
 * Code-behind for the lesson preparation home page. On Loaded it subscribes to four messenger
 * messages and attaches the book catalog to GridBook. Catalog, publish and task-list messages
 * reload parts of PrepareHomePageViewModel. Task-saved messages edit
 * PrepareCenterBootstrapper.PrepareContext.UnPublishedPackages, keeping the most recently changed
 * package first and hiding the unpublished tip when its package leaves that list.
 */
using System.Linq;
using System.Windows;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.CustomControls;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.LessonPackage;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.Task;
using RalmeNix.JsonModel.Task.CommonModel;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.LaunchMVVM.Utils;
using MelroRex.LaunchUtils;
using RalmeNix.PrepareCenter.ViewModel.PreLesson;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using System.Collections.Generic;
using RalmeNix.CommonUIControl.BookCatalog;
using RalmeNix.Core.Interface.Message;
using AddinService.Enum;
using AddinService.Interface.Lesson;
using AddinService.Message;
using RalmeNix.BusinessLaunchCommon;
using System.Windows.Controls;

namespace RalmeNix.PrepareCenter.View.PreLessonView {
	/// <summary>
	///     PrePareHomePageView.xaml 的交互逻辑
	/// </summary>
	public partial class PrepareHomePageView {
		private readonly PrepareHomePageViewModel _prepareHomePageViewModel;

		public PrepareHomePageView() {
			InitializeComponent();
			_prepareHomePageViewModel = new PrepareHomePageViewModel {
				OwnWindowService = new GetOwnWindowService(this)
			};
			DataContext = _prepareHomePageViewModel;
		}

		private void PrepareHomePageView_OnLoaded(object sender, RoutedEventArgs e) {
			// Each message is unregistered for this view before it is registered again, because
			// WPF can raise Loaded more than once for the same control.
			IMessanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
			messanger.UnRegister(SystemMsg.MSG_REFUSHRECATALOG, this);
			messanger.Register(SystemMsg.MSG_REFUSHRECATALOG, RefreshCatalog, this);

			messanger.UnRegister(TeachTaskMsg.MSG_TASKSAVED, this);
			messanger.Register<CourseTaskInfoQuery>(TeachTaskMsg.MSG_TASKSAVED, RefreshTaskStatus, this);

			messanger.UnRegister(LessonPackageMessage.MSG_LESSONPACKAGE_PUBLISHED, this);
			messanger.Register(LessonPackageMessage.MSG_LESSONPACKAGE_PUBLISHED, LessonPackagePublished, this);

			messanger.UnRegister(SystemMsg.MSG_REFUSHTASKESINPROGRESS, this);
			messanger.Register(SystemMsg.MSG_REFUSHTASKESINPROGRESS, RefreshTaskList, this);

			BookCatalogView.AppendTo(GridBook);
		}

		/// <summary>
		///     刷新指定任务状态
		/// </summary>
		/// <param name="taskInfo"></param>
		private void RefreshTaskStatus(CourseTaskInfoQuery taskInfo) {
			if (taskInfo == null) {
				Log.Write(Log.LogType.Warn, "编辑任务刷新数据为空");
				return;
			}
			// Statuses 2, 3 and 9 leave the unpublished list untouched. Of the rest, status 0
			// removes the task and any other status adds it.
			if ("2".Equals(taskInfo.status) || "3".Equals(taskInfo.status) || "9".Equals(taskInfo.status)) {
				return;
			}
			string packageId = ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId;
			LessonPackageInfo pkgInfo;
			// When the current package already has an entry, its task list is edited in place. The
			// Remove at the end of this branch and the Insert after it then move the entry to the
			// front.
			if (PrepareCenterBootstrapper.PrepareContext.UnPublishedPackages.Any(o => packageId.Equals(o.lessonPackageId))) {
				pkgInfo = PrepareCenterBootstrapper.PrepareContext.UnPublishedPackages.First(o => packageId.Equals(o.lessonPackageId));
				// Example: entry P holds tasks A and B. Status 0 for A leaves [B], and P is
				// reinserted at index 0. Status 0 for B then empties the list, so P is dropped
				// and, if the tip names P, the tip is collapsed.
				if ("0".Equals(taskInfo.status)) {
					if (pkgInfo.UnpublishedTask != null && pkgInfo.UnpublishedTask.Any(o => o.courseTaskId.Equals(taskInfo.courseTaskId))) {
						CourseTaskInfoQuery currentTask = pkgInfo.UnpublishedTask.First(o => o.courseTaskId.Equals(taskInfo.courseTaskId));
						pkgInfo.UnpublishedTask.Remove(currentTask);
						if (pkgInfo.UnpublishedTask.Count == 0) {
							PrepareCenterBootstrapper.PrepareContext.UnPublishedPackages.Remove(pkgInfo);
							if (pkgInfo.lessonPackageId.Equals(_prepareHomePageViewModel.UnPublishedPackageId)) {
								_prepareHomePageViewModel.UnPublishedTipsVisible = Visibility.Collapsed;
							}
							return;
						}
					}
					else {
						// A status-0 task that the entry does not hold leaves both the list and
						// its order unchanged.
						return;
					}
				}
				else {
					if (pkgInfo.UnpublishedTask == null) {
						pkgInfo.UnpublishedTask = new List<CourseTaskInfoQuery>();
					}
					pkgInfo.UnpublishedTask.Add(taskInfo);
				}
				PrepareCenterBootstrapper.PrepareContext.UnPublishedPackages.Remove(pkgInfo);
			}
			else {
				// With no entry for the package, a status-0 task has nothing to remove. Any other
				// status starts a new entry named after the current package, holding only this
				// task.
				if ("0".Equals(taskInfo.status)) {
					return;
				}
				pkgInfo = new LessonPackageInfo {
					lessonPackageId = packageId,
					lessonPackageName = ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageName,
					UnpublishedTask = new List<CourseTaskInfoQuery> {
						taskInfo
					}
				};
			}
			// Both moved and new entries go to index 0, so the list runs from the most recent task
			// change.
			PrepareCenterBootstrapper.PrepareContext.UnPublishedPackages.Insert(0, pkgInfo);
		}

		private void LessonPackagePublished() {
			// The packages are reloaded even when there is no current package id.
			_prepareHomePageViewModel.LoadLessonPackage();
			string packageId = ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId;
			if (packageId == null) {
				return;
			}
			// The published package no longer counts as unpublished, so its entry is dropped, and
			// the tip is collapsed when the tip names that package.
			LessonPackageInfo packageInfo = PrepareCenterBootstrapper.PrepareContext.UnPublishedPackages.FirstOrDefault(o => packageId.Equals(o.lessonPackageId));
			if (packageInfo != null) {
				PrepareCenterBootstrapper.PrepareContext.UnPublishedPackages.Remove(packageInfo);
				if (packageInfo.lessonPackageId.Equals(_prepareHomePageViewModel.UnPublishedPackageId)) {
					_prepareHomePageViewModel.UnPublishedTipsVisible = Visibility.Collapsed;
				}
			}
		}

		private void RefreshTaskList() {
			_prepareHomePageViewModel.LoadCourseRecord();
		}

		public void RefreshCatalog() {
			_prepareHomePageViewModel.Load();
			// The catalog is appended only while GridBook has no child, so repeated refreshes do
			// not stack catalog views. If appending adds nothing, the no-book panel takes the
			// place of the right-hand content.
			if (GridBook.Children.Count == 0) {
				DispatcherUtils.Invoke(() => {
					MainLoader.IsActive = false;
					MainLoader.Visibility = Visibility.Hidden;
					BookCatalogView.AppendTo(GridBook);
				    if (GridBook.Children.Count > 0) {
				        BdNoBook.Visibility = Visibility.Hidden;
				        RightContent.Visibility = Visibility.Visible;
				    }
				    else {
				        BdNoBook.Visibility = Visibility.Visible;
                        RightContent.Visibility = Visibility.Hidden;
				    }
				});
			}
		}

		private void AiContentCtrlTeach_OnMoreOperate(object sender, RoutedEventArgs e) {
			// Offline (portable) the class view is unavailable; the user gets a notice instead.
			if (ContextService.AddInDataCtx.RunType == RunType.Portable) {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OK);
				return;
			}
			// The popup shares the home view model's PrepareTeachViewModel. Its OwnWindowService
			// is replaced with one for the new view each time the popup opens.
			var view = new PrepareTeachView {
				DataContext = _prepareHomePageViewModel.PrepareTeachViewModel
			};
			_prepareHomePageViewModel.PrepareTeachViewModel.OwnWindowService = new GetOwnWindowService(view);

            AiPopupWin.Show(Application.Current.MainWindow, view, LanguageFactory.GetStringByKey("PrepareCenter_MoreClass"), ModelStatus.CenterMin, false, false, false, false, false, true, true);
		}

		private void BtnMoreOprOnClick(object sender, RoutedEventArgs e) {
			_prepareHomePageViewModel.RefPackageCommand.Execute(null);
		}

		private void LbMainClass_OnOnItemsCountChanged() {
			// The empty-list tip is Hidden and keeps its layout space, while the class grid is
			// Collapsed and gives its space up.
			if (_prepareHomePageViewModel.PrepareTeachViewModel.MainClassList.Count > 0) {
				SpNoTeachClassTips.Visibility = Visibility.Hidden;
				GrdClasses.Visibility = Visibility.Visible;
			}
			else {
				SpNoTeachClassTips.Visibility = Visibility.Visible;
				GrdClasses.Visibility = Visibility.Collapsed;
			}
		}

		private void MoreTaskOnClick(object sender, RoutedEventArgs e) {
			var lessonService = RalmeNix.Core.CoreFactory.GetInstance().GetServiceFactory<ILessonServiceFactory>().GetLessonService();
			lessonService.ShowMoreTask(Window.GetWindow(this));
		}
	}
}
