/*
 * Declares the lesson views shown over a parent window: lesson lists and detail, class selection
 * for tasks, sharing, history, tasks, referring a shared package, and a prepare log settings
 * control.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.LessonPackage.GetTeachRecordList;
using RalmeNix.JsonModel.Task.CommonModel;

namespace AddinService.Interface.Lesson.Service {
    public interface ILessonService {
        /// <summary>
        /// The overload below also takes a LessonPackageInfo. Both accept an optional close
        /// callback that receives an object.
        /// </summary>
        void ShowLessonView(Window parentWnd, Action<object> onWindowClose = null);

        void ShowLessonView(LessonPackageInfo data, Window parentWnd, Action<object> onWindowClose = null);

        /// <summary>
        /// Takes the parent window first, then the package, the reverse of ShowLessonView's order.
        /// </summary>
        void ShowLessonViewDetail(Window parentWnd, LessonPackageInfo lessonPackageData);

        /// <summary>
        /// 选择布置任务的班级列表
        /// </summary>
        /// <param name="classList">班级列表</param>
        /// <param name="owner">对话框所属的窗口</param>
        /// <returns></returns>
        UserControl ShowTaskClassSelector(ObservableCollection<TaskSuitClass> classList, Window owner);

        /// <summary>
        /// 分享给同事
        /// </summary>
        /// <param name="parentWnd"></param>
        void ShowShareLesson(Window parentWnd);

        /// <summary>
        /// 查看我的课表历史课件
        /// </summary>
        /// <param name="parentWnd"></param>
        void ShowHistoryLesson(Window parentWnd);

        /// <summary>
        /// 推送布置习题
        /// </summary>
        /// <param name="parentWnd"></param>
        void ShowMoreLesson(Window parentWnd);

        void ShowMoreTask(Window parentWnd);

        /// <summary>
        /// isHistory is required and callBack is optional, defaulting to null.
        /// </summary>
        void ReferSharedLessonPackage(bool isHistory, LessonPackageInfo lessonPackage, Window owner, Action callBack = null);

        /// <summary>
        /// Returns a UserControl that InitPreparelogSetData fills. Call this first and pass the
        /// returned control there.
        /// </summary>
        UserControl GetPreparelogSet(bool isShowBtn);

        void InitPreparelogSetData(UserControl uc,TeachingRecord data);
    }
}
