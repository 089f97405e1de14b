/*
 * Shows the students of one class and returns the single student whose button is clicked. On load
 * it can fetch the class for the constructor's class id, limited by StudentRange, and bind it;
 * otherwise it uses whatever DataContext is already set. A click stores that student's id in
 * SelectedStudentId and closes the control, while Cancel closes it and leaves the id unchanged.
 * Closing raises CloseEvent in the standalone environment, and otherwise closes the hosting
 * window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Base;
using AddinService.Model.TeachTask;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.CommonUIControl.StudentSelector
{
    /// <summary>
    /// SingleStudentSelector.xaml 的交互逻辑
    /// </summary>
    public partial class SingleStudentSelector : IResourceClose
    {
        /// <summary>
        /// 班级Id
        /// </summary>
        private readonly string _classId;

        /// <summary>
        /// 设置班级和学生可选范围
        /// </summary>
        public List<string> StudentRange { get; set; }

        /// <summary>
        /// 选中的学生Id
        /// </summary>
        public string SelectedStudentId;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SingleStudentSelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 带参构造
        /// </summary>
        /// <param name="classId"></param>
        public SingleStudentSelector(string classId)
        {
            InitializeComponent();
            _classId = classId;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SingleStudentSelector_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Without a class id nothing is fetched, and the code below works on any class object
            // the caller bound beforehand.
            if (!string.IsNullOrEmpty(_classId))
            {
                var selectorService = new StudentSelectorService();

                // Nothing is preselected here. StudentRange goes along as the third argument to
                // narrow the fetched class.
                TeachTaskClassInfo teachClass = selectorService.GetClassStudentsInfo(_classId, null, StudentRange);

                DataContext = teachClass;
            }
            // The cast covers both the class just fetched and one bound earlier, and a missing or
            // different DataContext is skipped.
            var teachClassInfo = DataContext as TeachTaskClassInfo;
            if (teachClassInfo != null)
            {
                if (teachClassInfo.IsGroup)
                {
                    // In grouped mode the first group starts selected. The count check keeps an
                    // empty group list from throwing.
                    if (teachClassInfo.GroupInfos.Count > 0)
                        teachClassInfo.GroupInfos[0].IsSelected = true;
                }
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancelOnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }



        /// <summary>
        /// 选择学生事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbStudent_OnClick(object sender, RoutedEventArgs e)
        {
            // The student entries are Buttons, so any other sender, or a button not bound to a
            // student, is ignored.
            var checkBox = sender as Button;
            if (checkBox == null) return;

            var student = checkBox.DataContext as TeachTaskStudentInfo;
            if (student == null) return;

            // The id is stored before Close so the host can read it while handling the close.
            SelectedStudentId = student.StudentId;
            Close();
        }

        /// <summary>
        /// 关闭当前资源
        /// </summary>
        private void Close()
        {
            // This is the same close path as in the multiple selector: CloseEvent in the
            // standalone environment, and otherwise the containing window, if there is one, is
            // closed.
            if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.Standlone)
            {
                if (CloseEvent != null)
                {
                    CloseEvent(this);
                }
            }
            else
            {
                Window parentWindow = Window.GetWindow(this);
                if (parentWindow != null) parentWindow.Close();
            }
        }

        /// <summary>
        /// 释放资源对象
        /// </summary>
        public void Dispose()
        {
            // Clearing the subscribers means later clicks no longer notify the host in the
            // standalone environment.
            CloseEvent = null;
        }

        /// <summary>
        /// 关闭事件
        /// </summary>
        public event CloseEventHandler CloseEvent;

        /// <summary>
        /// 资源关闭时调用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Closing(object sender, CancelEventArgs e)
        {
        }
    }
}
