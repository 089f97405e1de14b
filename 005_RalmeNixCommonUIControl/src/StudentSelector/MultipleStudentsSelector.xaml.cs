/*
 * Lets the user tick students of one class, one at a time, by group or all at once, and returns
 * their ids and records once the choice is confirmed. On load it takes the class object set on
 * LoadStudentsList, or fetches one for the class id, and binds it as DataContext. Each checkbox
 * handler then writes selection flags into that bound object and calls CheckSelectedInfo, which
 * recomputes the group and class select-all flags and the selected count. SelectedStudentsId works
 * both ways: before load it carries ids to preselect, it is set to null once loading ends, and it
 * holds the result after OK. OK and Cancel set DialogResult and then close the control through
 * Close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Base;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.CommonUIControl.StudentSelector
{
    /// <summary>
    /// MultipleStudentsSelector.xaml 的交互逻辑
    /// </summary>
    public partial class MultipleStudentsSelector : IResourceClose
    {
        /// <summary>
        /// 设置班级
        /// </summary>
        public TeachTaskClassInfo LoadStudentsList { get; set; }

        /// <summary>
        /// 选中的学生信息集合
        /// </summary>
        public List<TeachTaskStudentInfo> SelectedStudents { get; set; }

        /// <summary>
        /// 班级Id
        /// </summary>
        private readonly string _classId;

        /// <summary>
        /// 选中的学生Id
        /// </summary>
        public List<string> SelectedStudentsId;

        /// <summary>
        /// 是否全部选中
        /// </summary>
        public bool IsSelectedAll { get; set; }

        /// <summary>
        /// 设置窗口对话关闭的方式
        /// </summary>
        public bool DialogResult { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public MultipleStudentsSelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 带参构造函数
        /// </summary>
        /// <param name="classId"></param>
        public MultipleStudentsSelector(string classId)
        {
            InitializeComponent();
            _classId = classId;
        }

        /// <summary>
        /// 初始化加载数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MultipleStudentsSelector_OnLoaded(object sender, RoutedEventArgs e)
        {
            // A class object supplied through LoadStudentsList takes precedence over the
            // constructor's class id, and its existing IsSelected flags are used as they are.
            if (LoadStudentsList != null)
            {
                // The flags and count are recomputed before binding so the view opens with the
                // correct select-all states and count.
                CheckSelectedInfo(LoadStudentsList);

                DataContext = LoadStudentsList;
            }
            else if (!string.IsNullOrEmpty(_classId))
            {
                var selectorService = new StudentSelectorService();

                // SelectedStudentsId is passed in here as the preselection, before it is set to
                // null below.
                TeachTaskClassInfo teachClass = selectorService.GetClassStudentsInfo(_classId, SelectedStudentsId, null);
                CheckSelectedInfo(teachClass);

                DataContext = teachClass;

                //设置全部选中状态
                if (IsSelectedAll)
                {
                    // Reuses the class select-all handler with a checked CheckBox created only for
                    // this call, because that handler reads nothing but IsChecked. IsSelectedAll
                    // is applied only on this class-id path, not when LoadStudentsList was
                    // supplied.
                    CbClassSelectedAll_OnClick(new CheckBox
                    {
                        IsChecked = true
                    }, null);
                }
            }

            //设置完选中的学生列表之后置空
            SelectedStudentsId = null;

        }

        /// <summary>
        /// 小组全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbGroupSelectedAll_OnClick(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;

            if (checkBox == null) return;
            var groupInfo = checkBox.DataContext as TeachTaskGroupInfo;

            if (groupInfo == null) return;

            var teachTask = DataContext as TeachTaskClassInfo;

            if (teachTask == null) return;

            // For a resource group the group checkbox changes nothing, so the students' flags stay
            // as they were.
            if (teachTask.IsResourceGroup) return;

            //是否选中
            var isSelected = checkBox.IsChecked == true ? true : false;

            //设置小组选中状态
            groupInfo.IsSelected = isSelected;

            //设置小组全部选中的状态
            groupInfo.IsSelectedAll = isSelected;
            //设置小组中所有学生生的选中状态
            foreach (var studentInfo in groupInfo.StudentInfos)
            {
                // Every student in the group takes the group checkbox's state, and
                // CheckSelectedInfo then recomputes the totals.
                studentInfo.IsSelected = isSelected;
            }

            //选中后检查最新状态
            CheckSelectedInfo(teachTask);

        }

        /// <summary>
        /// 学生选中/反选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbStudent_OnClick(object sender, RoutedEventArgs e)
        {
            var teachTask = DataContext as TeachTaskClassInfo;
            if (teachTask == null) return;

            CheckSelectedInfo(teachTask);
        }

        /// <summary>
        /// 选择完成后更新学生当前的选择状态
        /// </summary>
        /// <param name="teachClass"></param>
        private void CheckSelectedInfo(TeachTaskClassInfo teachClass)
        {
            // Nothing happens for a null class. This is the only place that sets SelectedNumber
            // and the select-all flags from the students' IsSelected values.
            if (teachClass != null)
            {
                if (teachClass.IsGroup)
                {
                    // The count is reset first because the loop adds to it group by group.
                    teachClass.SelectedNumber = 0;
                    //设置小组全选状态
                    foreach (var group in teachClass.GroupInfos)
                    {
                        // For example, if group A has 3 of 3 students selected and group B has 1
                        // of 2, then A is fully selected, B is not, SelectedNumber is 4, and the
                        // class is not fully selected. A group with no students counts as fully
                        // selected, because All returns true on an empty set.
                        group.IsSelectedAll = group.StudentInfos.All(s => s.IsSelected);
                        var selectedCount = group.StudentInfos.Where(s => s.IsSelected).ToList().Count;
                        teachClass.SelectedNumber += selectedCount;
                    }
                    //学生把小组设置为不选中,需要同时将班级设置为不选中
                    teachClass.IsSelectedAll = teachClass.GroupInfos.All(g => g.IsSelectedAll);
                }
                else
                {
                    // Without groups the flags come straight from the class's own student list, so
                    // an empty list also counts as fully selected.
                    teachClass.IsSelectedAll = teachClass.StudentInfos.All(s => s.IsSelected);
                    teachClass.SelectedNumber = teachClass.StudentInfos.Where(s => s.IsSelected).ToList().Count;
                }

            }
        }

        /// <summary>
        /// 班级全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbClassSelectedAll_OnClick(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            if (checkBox == null)
                return;
            //是否选中
            var isSelected = checkBox.IsChecked == true ? true : false;
            //班级信息
            var teachTask = DataContext as TeachTaskClassInfo;
            if (teachTask == null) return;
            // In grouped mode only the students inside GroupInfos are changed. StudentInfos is
            // used only when the class has no groups.
            if (teachTask.IsGroup)
            {
                //设置组选中
                foreach (var groupInfo in teachTask.GroupInfos)
                {
                    groupInfo.IsSelected = isSelected;
                    //设置全部选中的状态
                    groupInfo.IsSelectedAll = isSelected;
                    //设置每个学生选中
                    foreach (var studentInfo in groupInfo.StudentInfos)
                    {
                        studentInfo.IsSelected = isSelected;
                    }
                }
            }
            else
            {
                //设置学生选中
                foreach (var studentInfo in teachTask.StudentInfos)
                {
                    studentInfo.IsSelected = isSelected;
                }
            }
            // The count and group flags are recomputed after the bulk change, so the class
            // checkbox stays in step with them.
            CheckSelectedInfo(teachTask);
        }

        /// <summary>
        /// 选择确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOkOnClick(object sender, RoutedEventArgs e)
        {
            var teachTask = DataContext as TeachTaskClassInfo;
            // New lists replace any earlier result, so a second OK never piles up ids from a
            // previous confirmation.
            SelectedStudentsId = new List<string>();
            SelectedStudents = new List<TeachTaskStudentInfo>();

            if (teachTask != null)
            {
                if (teachTask.IsGroup)
                {
                    // Selected students are gathered group by group in list order, and ids and
                    // records are added in matching positions.
                    foreach (var teachTaskStudentInfo in teachTask.GroupInfos.SelectMany(g => g.StudentInfos.Where(stu => stu.IsSelected)))
                    {
                        SelectedStudentsId.Add(teachTaskStudentInfo.StudentId);
                        SelectedStudents.Add(teachTaskStudentInfo);
                    }
                }
                else
                {
                    foreach (var teachTaskStudentInfo in teachTask.StudentInfos.Where(student => student.IsSelected))
                    {
                        SelectedStudentsId.Add(teachTaskStudentInfo.StudentId);
                        SelectedStudents.Add(teachTaskStudentInfo);
                    }
                }

                // When nothing is selected a prompt is shown and the method returns without
                // closing. DialogResult keeps its previous value. The prompt is non-modal in the
                // standalone environment and modal otherwise.
                if (SelectedStudentsId.Count == 0)
                {
                    MsgBoxService.ShowMsg("您还没有选择学生，请选择。",
                        LanguageKeys.GlobalLanguage_Prompt, ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.Standlone ? ShowModes.Show : ShowModes.ShowDialog);
                    return;
                }
            }
            //是否全选
            IsSelectedAll = CbClassSelectedAll.IsChecked == true ? true : false;
            // DialogResult is set before Close, so a CloseEvent handler or the owner of the closed
            // window can already read it. If no class was bound, the method reaches here with
            // empty lists.
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancelOnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// 关闭当前资源
        /// </summary>
        private void Close()
        {
            // In the standalone environment the host closes the control through CloseEvent.
            // Nothing happens if no handler is attached, for example after Dispose.
            if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.Standlone)
            {
                if (CloseEvent != null)
                {
                    CloseEvent(this);
                }
            }
            else
            {
                // Otherwise the window that contains the control is closed. If the control is not
                // inside a window, the call does nothing.
                Window parentWindow = Window.GetWindow(this);
                if (parentWindow != null) parentWindow.Close();
            }
        }

        /// <summary>
        /// 释放资源对象
        /// </summary>
        public void Dispose()
        {
            // Detaching all handlers means a later Close in the standalone environment no longer
            // reaches the host.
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
