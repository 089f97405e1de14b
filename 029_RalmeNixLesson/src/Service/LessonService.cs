/*
 * Implements ILessonService by opening lesson dialogs and sending lesson package requests. Each
 * dialog method builds its view inside DispatcherUtils.Invoke, initializes the view model read
 * from the view's DataContext, and shows it through a resource player or AiPopupWin. Two methods
 * ask the JSON data service for the lesson package list by book, catalog and appointed package id,
 * then use the first result in the callback. The edit, share, more, history and reference paths
 * all read their input from ContextService.AddInDataCtx.CurrentLessonPackage.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using AddinService;
using AddinService.Enum;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessFramework;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Lesson.Service;
using AddinService.Interface.ResourcePlayer.Service;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.LessonPackage.GetTeachRecordList;
using RalmeNix.JsonModel.LessonPackage.QuoteLessonPackage;
using RalmeNix.JsonModel.Task.CommonModel;
using RalmeNix.Lesson.Controls;
using RalmeNix.Lesson.Controls.View;
using RalmeNix.Lesson.Controls.ViewModel;
using RalmeNix.Lesson.View;
using RalmeNix.Lesson.ViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using System.Linq;

namespace RalmeNix.Lesson.Service
{
	/// <summary>
	///     教案服务接口
	/// </summary>
    public class LessonService : ILessonService
    {

        #region 打开教案编辑界面
        /// <summary>
        /// 打开教案编辑界面（用于加入任务界面打开教案编辑使用）
        /// </summary>
        /// <param name="parentWnd">父窗口</param>
        /// <param name="onWindowClose">完成后回调执行窗口（当前窗口所对应教案）</param>
        public void ShowLessonView(Window parentWnd, Action<Object> onWindowClose = null)
        {
			// The request asks for the list filtered to the current package's book and catalog,
			// with that package appointed. CurrentLessonPackage is dereferenced here, so it must
			// be set before this call.
			GetLessonPackageListReq getLessonPackageListReq = new GetLessonPackageListReq
			{
				bookId = ContextService.AddInDataCtx.CurrentLessonPackage.bookId,
				catalogId = ContextService.AddInDataCtx.CurrentLessonPackage.catalogId,
				appointLessonPackageId = ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId
			};

	        var serviceInstance = BusinessLaunchCommonFactory.GetInstance();
			var lessonPackageService = serviceInstance.GetJsonDataService<GetLessonPackageListReq, GetLessonPackageListResp>();
	        // The callback gets a success flag, the response and an exception. Later checks
	        // overwrite errStr, so an empty or missing list wins: with b false, ex set and resp
	        // null, the user sees only the no-data message, not the exception one.
	        lessonPackageService.GetJsonData(getLessonPackageListReq, (b, resp, ex) =>
	        {
		        string errStr = string.Empty;
				if (!b)
				{
					if (ex != null)
					{
						errStr = "获取课件包数据出错了！";
						Log.Write(Log.LogType.Error, "异常了！", ex.ToString());
					}

					if (resp != null && resp.serverResult.resultCode != 0)
					{
						errStr = "获取课件包错误," + resp.serverResult.resultMessage;
						Log.Write(Log.LogType.Error, "获取课件包列表错误", resp.serverResult.resultMessage);
					}
				}
				if (resp == null || resp.lessonPackageList == null || resp.lessonPackageList.Count <= 0)
		        {
			        errStr = "没有课例包数据！";
			        Log.Write(Log.LogType.Error, errStr);
		        }

		        if (!string.IsNullOrEmpty(errStr))
		        {
					// Any error ends here with an info box, and the edit view is not opened.
					DispatcherUtils.Invoke(() => MsgBoxService.ShowMsg(errStr, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Info));
		        }
		        else
		        {
			        // Only the first returned package is opened, handed to the overload below.
			        ShowLessonView(resp.lessonPackageList[0], parentWnd, onWindowClose);
		        }
	        }, true);
        }

/// <summary>
/// 打开教案编辑界面（服务接口）
/// </summary>
/// <param name="data">课例包数据</param>
/// <param name="parentWnd">父窗口</param>
/// <param name="onWindowClose">完成后回调执行窗口（当前窗口所对应教案）</param>
        public void ShowLessonView(LessonPackageInfo data, Window parentWnd, Action<Object> onWindowClose = null)
        {
            // View creation, data setup, display and the onWindowClose call all run inside one
            // DispatcherUtils.Invoke delegate.
            DispatcherUtils.Invoke(() =>
				{
					var lessonView = new LessonView();
					lessonView.BuildControl();

					// If the DataContext is not a LessonViewModel, the view still opens, just
					// without the package data.
					var viewModel = lessonView.DataContext as LessonViewModel;
					if (viewModel != null)
					{
						viewModel.InitData(data);
					}

					// The dialog title is empty here, and "EditLesson" is passed as the loader's
					// last argument, unlike the other dialogs in this class.
					IResourcePlayerService service = PlayerFactory.GetResourceLoader(lessonView, ResourceEnvironment.Dialog, "", "EditLesson");
					service.ShowAsDialog(parentWnd, ResourceJoint.NoMenu);
					
					// onWindowClose receives the player service object, not the package, and runs
					// after ShowAsDialog returns.
					if (onWindowClose != null)
					{
						onWindowClose(service);
					} 
				});
        }
        #endregion

        #region 分享教案列表
        /// <summary>
        /// 打开分享教案列表界面
        /// </summary>
        /// <param name="parentWnd">窗口父级</param>
        public void ShowShareLesson(Window parentWnd)
        {
            DispatcherUtils.Invoke(() =>
				{
					var view = new ShareLessonListView();
					var viewModel = view.DataContext as LessonListViewModel;
					if (viewModel != null)
					{
						// false is passed here and for the more-lessons list, and true only for
						// the history list; all three take the current package.
						viewModel.InitData(false, ContextService.AddInDataCtx.CurrentLessonPackage);
					}

					IResourcePlayerService service = PlayerFactory.GetResourceLoader(view, ResourceEnvironment.Dialog, LanguageFactory.GetStringByKey("GlobalLanguage_ShareLessonPackage"));
					// Shown with ResourceJoint.SaveOrCancel, like the history list, while the
					// more-lessons and edit dialogs use NoMenu.
					service.ShowAsDialog(parentWnd, ResourceJoint.SaveOrCancel);
				});
        }
        #endregion

        #region 打开更多教案界面
        /// <summary>
        /// 打开更多教案页面
        /// </summary>
        /// <param name="parentWnd">窗口父级</param>
        public void ShowMoreLesson(Window parentWnd)
        {
            DispatcherUtils.Invoke(() =>
				{
					var view = new MoreLessonListView();
					var viewModel = view.DataContext as LessonListViewModel;
					if (viewModel != null)
					{
						viewModel.InitData(false, ContextService.AddInDataCtx.CurrentLessonPackage);
					}

					IResourcePlayerService service = PlayerFactory.GetResourceLoader(view, ResourceEnvironment.Dialog, LanguageFactory.GetStringByKey("GlobalLanguage_MoreLesson"));
					service.ShowAsDialog(parentWnd, ResourceJoint.NoMenu);
				});
        }
        #endregion

        #region 打开历史教案界面
        /// <summary>
        /// 打开历史教案页面
        /// </summary>
        /// <param name="parentWnd">窗口父级</param>
        public void ShowHistoryLesson(Window parentWnd)
        {
            DispatcherUtils.Invoke(() =>
				{
					var view = new HistoryLessonListView();
					var viewModel = view.DataContext as LessonListViewModel;
					if (viewModel != null)
					{
						viewModel.InitData(true, ContextService.AddInDataCtx.CurrentLessonPackage);
					}

					IResourcePlayerService service = PlayerFactory.GetResourceLoader(view, ResourceEnvironment.Dialog, LanguageFactory.GetStringByKey("Lesson_HistoryLesson"));
					service.ShowAsDialog(parentWnd, ResourceJoint.SaveOrCancel);
				});
        }
        #endregion

        #region 历史教案和更多教案的引用事件
        /// <summary>
        /// 历史教案和更多教案的引用事件
        /// </summary>
        /// <param name="isHistory">是否是历史教案</param>
        /// <param name="lessonPackage">选中的课例包</param>
        /// <param name="owner">引用窗体的父窗体</param>
        /// <param name="callBack">回调</param>
        public void ReferSharedLessonPackage(bool isHistory, LessonPackageInfo lessonPackage, Window owner,Action callBack = null)
        {
            // Nothing happens for a null selection, and no request is sent.
            if (lessonPackage == null) return;
            var currentLessonPackage = ContextService.AddInDataCtx.CurrentLessonPackage;
            QuoteLessonPackageReq quote = new QuoteLessonPackageReq();
            // With no current package id, or when the chosen package is a default one (isDefault
            // "1"), the quote is a plain copy and no choice dialog is shown.
            if (currentLessonPackage == null || string.IsNullOrEmpty(currentLessonPackage.lessonPackageId))
            {
                quote.quoteType = EnumUtils.GetNumberByEnum(ReferType.CopyLesson).ToString();
            }
            else
            {
                if (lessonPackage.isDefault == "1")
                {
                    quote.quoteType = EnumUtils.GetNumberByEnum(ReferType.CopyLesson).ToString();
                }
                else
                {
                    // Otherwise the user picks the quote type in ReferLessonSelecter. Its first
                    // radio button is hidden when the chosen package has no resources.
                    var selecter = new ReferLessonSelecter(lessonPackage.lessonPackageName);

                    if (lessonPackage.resourceList == null || lessonPackage.resourceList.Count <= 0)
                    {
                        selecter.rdoBtn1.Visibility = Visibility.Collapsed;
                    }
                    AiPopupWin.Show(owner, selecter, LanguageFactory.GetStringByKey("Lesson_AlertRefLesson"), ModelStatus.Normal, true, true, true, false, false, true, true);
                    // After the popup, Tag holds the chosen ReferType number as text. A null or
                    // unrecognized Tag cancels without a request.
                    if (selecter.Tag == null) return;
                    if (selecter.Tag.ToString() == EnumUtils.GetNumberByEnum(ReferType.ReferLesson).ToString())
                    {
                        quote.quoteType = EnumUtils.GetNumberByEnum(ReferType.ReferLesson).ToString();
                    }
                    else if (selecter.Tag.ToString() == EnumUtils.GetNumberByEnum(ReferType.CopyLesson).ToString())
                    {
                        quote.quoteType = EnumUtils.GetNumberByEnum(ReferType.CopyLesson).ToString();
                    }
                    else if (selecter.Tag.ToString() == EnumUtils.GetNumberByEnum(ReferType.MergeLesson).ToString())
                    {
                        quote.quoteType = EnumUtils.GetNumberByEnum(ReferType.MergeLesson).ToString();
                    }
                    else
                    {
                        return;
                    }

                    // Only this path sets lessonPackageId to the current package; the copy paths
                    // send just quotelessonPackageId.
                    quote.lessonPackageId = currentLessonPackage.lessonPackageId;
                }
            }

            quote.quotelessonPackageId = lessonPackage.lessonPackageId;
            // "1" marks a quote from the history list; otherwise an empty string is sent.
            quote.isHistory = isHistory?"1":"";
            IService<QuoteLessonPackageReq, QuoteLessonPackageResp> service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<QuoteLessonPackageReq, QuoteLessonPackageResp>();
            // A failed request returns with no message and no callBack. On success the popup text
            // follows quoteType: refer and copy each have their own text, and anything else, such
            // as merge, uses the reference-success text. callBack runs after the popup is
            // dispatched.
            service.GetJsonData(quote, (b, resp, e) =>
            {
                if (!b) return;
                if (quote.quoteType == EnumUtils.GetNumberByEnum(ReferType.ReferLesson).ToString())
                {
                    DispatcherUtils.Invoke(() => MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("Lesson_CoursewareReferSuccess"), true));
                }
                else if (quote.quoteType == EnumUtils.GetNumberByEnum(ReferType.CopyLesson).ToString())
                {
                    DispatcherUtils.Invoke(() => MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("Lesson_LessonCopySuccess"), true));
                }
                else
                {
                    DispatcherUtils.Invoke(() => MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("Lesson_LessonRefSuccess"), true));
                }
                if (callBack != null)
                {
                    callBack();
                }
            }, true);
        }
        #endregion
        #region 选择班级列表
        /// <summary>
        /// 选择班级列表
        /// </summary>
        /// <param name="classList">班级数据合集</param>
        /// <param name="owner">引用窗体的父窗体</param>
        public UserControl ShowTaskClassSelector(ObservableCollection<TaskSuitClass> classList, Window owner)
        {
            // Classes are ordered by classId ascending before being handed to ClassListSelecter.
            // The same selector control is returned once AiPopupWin.Show returns.
            var query = from cls in classList
                        orderby cls.classId
                        select cls;
            var model = new ClassListSelecter(query.ToList());
            AiPopupWin.Show(owner, model, LanguageFactory.GetStringByKey("GlobalLanguage_SelectClass"), ModelStatus.Normal, true, true, false, false, false, true, true);
            return model;
        }
        #endregion
        #region 更多教学内容
        /// <summary>
        /// 更多教学内容
        /// </summary>
        /// <param name="parentWnd">父窗体</param>
        /// <param name="lessonPackageData">对应的课例包</param>
        public void ShowLessonViewDetail(Window parentWnd, LessonPackageInfo lessonPackageData)
        {
            DispatcherUtils.Invoke(() =>
                {
                    var view = new LessonDetailView(false);
                    var viewer = view.preparelogSet.Child as PreparelogSetView;
                    // The detail view's preparelogSet must hold a PreparelogSetView, and the
                    // view's DataContext must be a LessonDetailViewModel. Otherwise the method
                    // returns and nothing is shown.
                    if (viewer == null) return;
                    var viewModel = view.DataContext as LessonDetailViewModel;
                    if (viewModel == null) return;
                    // The detail view model receives the package and the nested viewer's
                    // PreparelogSetViewModel. lessonPackageData is also read for the title, so it
                    // must not be null.
                    viewModel.InitData(lessonPackageData, viewer.DataContext as PreparelogSetViewModel, false);
                    IResourcePlayerService service = PlayerFactory.GetResourceLoader(view, ResourceEnvironment.Dialog, lessonPackageData.lessonPackageName);
                    service.ShowAsDialog(parentWnd, ResourceJoint.NoMenu);
                });
        }

        /// <summary>
        /// 课例包详情更多资源
        /// </summary>
        /// <param name="parentWnd">父窗体</param>
        public void ShowMoreTask(Window parentWnd)
        {
            DispatcherUtils.Invoke(() =>
                {

                    // The popup content is sized 80 units smaller than the parent in each
                    // direction; a 1280 by 800 parent gives a 1200 by 720 control.
                    var mtControl = new MoreTaskControl
                        {
                            Width = parentWnd.ActualWidth - 80,
                            Height = parentWnd.ActualHeight - 80
                        };
                    AiPopupWin.Show(parentWnd, mtControl, LanguageFactory.GetStringByKey("GlobalLanguage_MoreTask"), ModelStatus.Normal, true, false, false, false, false, true, true);
                });
        }
        #endregion
        #region 备案
        /// <summary>
        /// 备案信息
        /// </summary>
        /// <param name="isShowBtn">是否展示修改按钮</param>
        public UserControl GetPreparelogSet(bool isShowBtn)
        {
            // Returns a fresh PreparelogSetView, to be filled afterwards through
            // InitPreparelogSetData.
            return new PreparelogSetView(isShowBtn);
        }

        /// <summary>
        /// 填充备案信息
        /// </summary>
        /// <param name="uc">PreparelogSetView容器</param>
        /// <param name="data">对应的课例包</param>
        public void InitPreparelogSetData(UserControl uc, TeachingRecord data)
        {
            // Returns quietly unless uc is a PreparelogSetView whose DataContext is a
            // PreparelogSetViewModel.
            var preViewer = uc as PreparelogSetView;
            if (preViewer == null || preViewer.DataContext == null) return;
            var vm = preViewer.DataContext as PreparelogSetViewModel;
            if (vm == null) return;
            // The package is looked up by the teaching record's book, catalog and lesson package
            // id, so data must not be null.
            GetLessonPackageListReq getLessonPackageListReq = new GetLessonPackageListReq
            {
                bookId = data.bookId,
                catalogId = data.catalogId,
                appointLessonPackageId = data.lessonPackageId
            };

            var serviceInstance = BusinessLaunchCommonFactory.GetInstance();
            var lessonPackageService = serviceInstance.GetJsonDataService<GetLessonPackageListReq, GetLessonPackageListResp>();
            // Same error handling as ShowLessonView: the no-data message overrides earlier ones,
            // and any error shows an info box instead of filling the view model.
            lessonPackageService.GetJsonData(getLessonPackageListReq, (b, resp, ex) =>
            {
                string errStr = string.Empty;
                if (!b)
                {
                    if (ex != null)
                    {
                        errStr = "获取课件包数据出错了！";
                        Log.Write(Log.LogType.Error, "异常了！", ex.ToString());
                    }

                    if (resp != null && resp.serverResult.resultCode != 0)
                    {
                        errStr = "获取课件包错误," + resp.serverResult.resultMessage;
                        Log.Write(Log.LogType.Error, "获取课件包列表错误", resp.serverResult.resultMessage);
                    }
                }
                if (resp == null || resp.lessonPackageList == null || resp.lessonPackageList.Count <= 0)
                {
                    errStr = "没有课例包数据！";
                    Log.Write(Log.LogType.Error, "没有课例包数据！");
                }

                if (!string.IsNullOrEmpty(errStr))
                {
                    DispatcherUtils.Invoke(()=>MsgBoxService.ShowMsg(errStr, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Info));
                }
                else
                {
                    // The first package is passed through JsonConvertUtils.CopyObject, and the
                    // result, with false, initializes the view model found above.
                    LessonPackageInfo lesson = JsonConvertUtils.CopyObject(resp.lessonPackageList[0]);
                    vm.InitData(lesson, false);
                }
            },true);
        }

        #endregion

    }
}
