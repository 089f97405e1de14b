/*
 * Lets the user pick two students from grouped lists and hands their ids back through a callback.
 * Choice flags live on the TaskResultModel items inside GroupList. ChoiceStudentCommand caps how
 * many stay flagged and mirrors a new pick into SelectedStudentList in group order.
 * CancelChoiceCommand removes and unflags one student. CloseCommand either cancels, or, once two
 * students are flagged, reads the flagged ids from GroupList and passes them to OnClose, setting
 * IsCloseWindow first.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using RalmeNix.GlobalLanguage;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using AddinService.Model.Ratio;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.ResourcePush.ViewModel.RatioViewModel
{
    /// <summary>
    /// 选择学生面板viewModel
    /// </summary>
    public class ChoiceStudentViewModel : ViewModelBase
    {
        private ObservableCollection<TaskResultModel> _selectedStudentList;
        private ObservableCollection<RatioGroupInfo> _groupList;

        /// <summary>
        /// 已选择学生列表
        /// </summary>
        public ObservableCollection<TaskResultModel> SelectedStudentList
        {
            // Reading returns a new empty collection whenever the field is null, including after
            // null was assigned through the setter, so callers can add to it without checking.
            get { return _selectedStudentList ?? (_selectedStudentList = new ObservableCollection<TaskResultModel>()); }
            set
            {
                _selectedStudentList = value;
                RaisePropertyChanged("SelectedStudentList");
            }
        }

        /// <summary>
        /// 分组列表
        /// </summary>
        public ObservableCollection<RatioGroupInfo> GroupList
        {
            get { return _groupList ?? (_groupList = new ObservableCollection<RatioGroupInfo>()); }
            set { _groupList = value; RaisePropertyChanged("GroupList"); }
        }



        // 选择学生
        private ICommand _choiceStudentCommand;
        /// <summary>
        /// 关闭回调
        /// </summary>
        public Action<string, string, bool> OnClose;

        /// <summary>
        /// Set to true just before OnClose is invoked on either close path; nothing in this class
        /// resets it.
        /// </summary>
        public bool IsCloseWindow = false;

        /// <summary>
        /// 确定选择学生
        /// </summary>
        public ICommand ChoiceStudentCommand
        {
            get
            {
                // The command is built once and cached in the field, so every binding shares one
                // instance.
                return _choiceStudentCommand ?? (_choiceStudentCommand = new RelayCommand<TaskResultModel>(
                    student =>
                    {
                        if (student == null)
                        {
                            return;
                        }
                        // The count comes from the IsChoice flags across all groups. When the
                        // clicked student's flag is already set, it is included in the count: with
                        // two students flagged and a third clicked, the count is 3, and the third
                        // is unflagged again while the list is left unchanged.
                        if (GetChoiceStudentCount() > 2)
                        {
                            student.IsChoice = false;
                        }
                        else
                        {
                            // Otherwise the student is mirrored into SelectedStudentList in group
                            // order.
                            SetSelectedstudent(student);
                        }
                    }));
            }
        }

        // 取消选择
        private ICommand _cancelChoiceCommand;
        /// <summary>
        /// 取消选择学生
        /// </summary>
        public ICommand CancelChoiceCommand
        {
            get
            {
                return _cancelChoiceCommand ?? (_cancelChoiceCommand = new RelayCommand<TaskResultModel>(
                    student =>
                    {
                        if (student != null)
                        {
                            // Removing and unflagging together keep SelectedStudentList in step
                            // with the IsChoice flags that the counting and closing logic read
                            // from GroupList.
                            SelectedStudentList.Remove(student);
                            student.IsChoice = false;
                        }
                    }));
            }
        }

        private ICommand _closeCommand;
        /// <summary>
        /// 关闭
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new RelayCommand<string>(
                    operateType =>
                    {
                        // "1" closes without a selection, passing nulls and false; any other value
                        // confirms the choice.
                        if (operateType == "1")
                        {
                            IsCloseWindow = true;
                            OnClose(null, null, false);
                        }
                        else
                        {
                            if (OnClose != null)
                            {
                                // Confirming needs at least two flagged students; with fewer, a
                                // prompt is shown and the window stays open.
                                if (GetChoiceStudentCount() < 2)
                                {
                                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_PelaseChooseTwoStudents,
                                           MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                                    return;
                                }
                                string student1 = null;
                                string student2 = null;
                                // Ids are gathered from the GroupList flags rather than from
                                // SelectedStudentList, in group order and then list order. The
                                // first flagged id fills student1 and each later one overwrites
                                // student2, so flags on s1 then s2 give (s1, s2), and a third flag
                                // would replace s2.
                                foreach (var group in GroupList)
                                {
                                    var choiceStudents = group.studentList.Where(o => o.IsChoice).ToList();
                                    foreach (var student in choiceStudents)
                                    {
                                        if (student1 == null)
                                        {
                                            student1 = student.studentId;
                                        }
                                        else
                                        {
                                            student2 = student.studentId;
                                        }
                                    }
                                }
                                IsCloseWindow = true;
                                OnClose(student1, student2, true);
                            }
                        }
                    }));
            }
        }

        /// <summary>
        /// 获取已选学生总数
        /// </summary>
        /// <returns></returns>
        private int GetChoiceStudentCount()
        {
            int count = 0;
            foreach (var group in GroupList)
            {
                var choiceStudents = group.studentList.Where(o => o.IsChoice);
                // Materializes the filtered sequence once, so Any and Count do not each re-run the
                // IsChoice filter.
                var taskResultModels = choiceStudents as TaskResultModel[] ?? choiceStudents.ToArray();
                if (taskResultModels.Any())
                {
                    count += taskResultModels.Count();
                }
            }
            return count;
        }

        /// <summary>
        /// 设置已选学生列表
        /// </summary>
        /// <param name="student"></param>
        private void SetSelectedstudent(TaskResultModel student)
        {
            // A student whose id is already listed is not added twice.
            if (SelectedStudentList.FirstOrDefault(o => o.studentId == student.studentId) != null)
            {
                return;
            }

            // isFirst stays true only while the flagged students met so far are the given one. The
            // given student is inserted at index 0 if it is the first flagged student in group
            // order, and appended otherwise. Example: with s1 in group A already listed and s2
            // clicked in group B, s1 is met first, isFirst turns false and s2 is appended, giving
            // [s1, s2]; clicking s0, placed before s1 in A, gives [s0, s1] instead. A student
            // whose flag is not set is never added.
            bool isFirst = true;
            foreach (var group in GroupList)
            {
                foreach (var taskResultModel in group.studentList.Where(taskResultModel => taskResultModel.IsChoice))
                {
                    if (isFirst)
                    {
                        if (taskResultModel.studentId == student.studentId)
                        {
                            SelectedStudentList.Insert(0, taskResultModel);
                        }
                        else
                        {
                            isFirst = false;
                        }
                    }
                    else
                    {
                        if (taskResultModel.studentId == student.studentId)
                        {
                            SelectedStudentList.Add(taskResultModel);
                        }
                    }
                }
            }
        }
    }
}
