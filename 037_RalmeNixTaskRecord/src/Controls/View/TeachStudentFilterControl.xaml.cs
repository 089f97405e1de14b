/*
 * Lets the user pick students grouped by group inside a window. The StuGropuList dependency
 * property holds the groups and their students; the border is shown only when there are at least
 * two groups. On Loaded the three-state all-class box is synced and a deep copy of the selections
 * is kept. Submit collects the IDs of ticked students into StuSelectedIdList and closes the
 * window. Close and cancel restore the copy, so edits made since loading are undone. All checkbox
 * handlers end in SetAllClassCheck, which keeps the all-class box in step with the groups.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.TaskRecord.Controls.ViewModel;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.TaskRecord.Controls.View
{
    /// <summary>
    /// TeachStudentFilterControl.xaml 的交互逻辑
    /// </summary>
    public partial class TeachStudentFilterControl
    {
         /// <summary>
         /// Snapshot taken on Loaded; while it is null, RecoverSelectStatus changes nothing.
         /// </summary>
         private ObservableCollection<StuFilterGroupModel> _oldGroupList=null;
        /// <summary>
        /// Only submit sets this to true, even when the list is empty; nothing here resets it.
        /// </summary>
        public bool IsOpenScreen;
        #region 依赖属性


        public static readonly DependencyProperty StuGropuListProperty =
            DependencyProperty.Register("StuGropuList", typeof(ObservableCollection<StuFilterGroupModel>), typeof(TeachStudentFilterControl),
                                        new PropertyMetadata(new ObservableCollection<StuFilterGroupModel>(), StuGroupListChanged));
        public ObservableCollection<StuFilterGroupModel> StuGropuList
        {
            get { return (ObservableCollection<StuFilterGroupModel>)GetValue(StuGropuListProperty); }
            set { SetValue(StuGropuListProperty, value); }
        }

        public static void StuGroupListChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TeachStudentFilterControl obj = sender as TeachStudentFilterControl;

            if (obj == null) { return; }

            // A null list or one with zero or one group hides the border; for example, three
            // groups show it.
            if (obj.StuGropuList == null || obj.StuGropuList.Count < 2)
            {
                obj.border.Visibility = Visibility.Collapsed;
            }
            else
            {
                obj.border.Visibility = Visibility.Visible;
            }
        }
        #endregion

        private ObservableCollection<string> _stuSelectedIdList = null;

        /// <summary>
        /// The list is created on first read, so callers never get null; a null assigned through
        /// the setter is replaced by a new empty list on the next read.
        /// </summary>
        public ObservableCollection<string> StuSelectedIdList
        {
            get
            {
                if (_stuSelectedIdList == null)
                {
                    _stuSelectedIdList = new ObservableCollection<string>();
                }
                return _stuSelectedIdList;
            }
            set { _stuSelectedIdList = value; }
        }


        public TeachStudentFilterControl()
        {
            InitializeComponent();
        }

        private void stuFilterView_Loaded(object sender, RoutedEventArgs e)
        {
            // The change callback runs only when the property value changes, so the same border
            // rule is applied again for the list present at load.
            if (StuGropuList == null || StuGropuList.Count < 2)
            {
                border.Visibility = Visibility.Collapsed;
            }
            else
            {
                border.Visibility = Visibility.Visible;
            }
            
            if (StuGropuList != null)
            {
                SetAllClassCheck();
                // The snapshot is taken after the all-class box has been synced, and it holds
                // separate objects from the live list.
                _oldGroupList = Copy(StuGropuList);
            }

        }

        private void cboAllClass_Checked(object sender, RoutedEventArgs e)
        {
            // Checking the all-class box marks every group selected; student entries are left as
            // they are.
            foreach (StuFilterGroupModel item in StuGropuList)
            {
                item.IsSelected = true;
            }
            SetAllClassCheck();
        }

        private void cboAllClass_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (StuFilterGroupModel item in StuGropuList)
            {
                item.IsSelected = false;
            }
            SetAllClassCheck();
        }



        /// <summary>
        /// Counts groups whose IsSelected is true or false. All selected gives a checked box, all
        /// unselected gives unchecked, and anything else gives the mixed state; for example, 2 of 3
        /// selected gives null, and an empty list gives null because neither count is above zero.
        /// </summary>
        private void SetAllClassCheck()
        {
            int selectedNum = 0;
            int unSelectedNum = 0;
            foreach (StuFilterGroupModel item in StuGropuList)
            {
                if (item.IsSelected == true)
                {
                    selectedNum++;
                }
                else if (item.IsSelected == false)
                {
                    unSelectedNum++;
                }
            }
            if (selectedNum > 0 && selectedNum == StuGropuList.Count)
            {
                this.cboAllClass.IsChecked = true;
            }
            else if (unSelectedNum > 0 && unSelectedNum == StuGropuList.Count)
            {
                this.cboAllClass.IsChecked = false;
            }
            else
            {
                this.cboAllClass.IsChecked = null;
            }


        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // The window closes first, and then the model objects are restored to the snapshot;
            // the bound list is changed either way.
            Close();  
            RecoverSelectStatus();
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            IsOpenScreen = true;
            // Cleared before filling, so IDs from an earlier submit do not remain.
            StuSelectedIdList.Clear();
            if (StuGropuList == null || StuGropuList.Count < 1)
            {
                Close();
                return;
            }
            foreach (StuFilterGroupModel item in StuGropuList)
            {
                if (item.StudentList == null || item.StudentList.Count < 1)
                {
                    continue;
                }
                // Only students with IsSelected true are collected; a group being selected adds
                // none of its students here.
                foreach (StuFilterStudentModel student in item.StudentList)
                {
                    if (student.IsSelected == true)
                    {
                        StuSelectedIdList.Add(student.StudentID);
                    }
                }
            }
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
            RecoverSelectStatus();
        }

        private void Close()
        {
            // Looks up a parent Window through VisualHelp with the given name; if none is found,
            // nothing closes.
            Window win = VisualHelp.GetParentObject<Window>(this, "window");
            if (win != null)
            {
                win.Close();
            }
        }

        private void ChbGroup_OnClick(object sender, RoutedEventArgs e)
        {
            CheckBox cbHead = sender as CheckBox;
            if (cbHead != null)
            {
                if (cbHead.IsChecked == null)
                {
                    //用CheckBox的允许中性状态，会导致1，checkbox集合的出现三态（全选，不选，null）   可问题是 2，此时popUp会关闭  为此强制checked和uncheckded。
                    cbHead.IsChecked = false;
                }
            }
            // The all-class state is recomputed after any forced uncheck, so the mixed state
            // reflects the groups rather than the click.
            SetAllClassCheck();
        }
        
        private void ChbItem_OnClick(object sender, RoutedEventArgs e)
        {
            SetAllClassCheck();
        }

        /// <summary>
        /// 深拷贝 打开时用到
        /// </summary>
        /// <param name="stuGroupList"></param>
        /// <returns></returns>
        private ObservableCollection<StuFilterGroupModel> Copy(ObservableCollection<StuFilterGroupModel> stuGroupList)
        {
            if (stuGroupList != null)
            {
                ObservableCollection<StuFilterGroupModel> newStuGroupList = new ObservableCollection<StuFilterGroupModel>();
                foreach (StuFilterGroupModel item in  StuGropuList)
                {
                    // New group and student objects are made so that later edits to the live list
                    // cannot change the snapshot; a group whose student list is empty or null gets
                    // a null list in the copy.
                    StuFilterGroupModel stuFilterGroup = new StuFilterGroupModel();
                    stuFilterGroup.GroupID = item.GroupID;
                    stuFilterGroup.GroupName = item.GroupName;
                    stuFilterGroup.IsSelected = item.IsSelected;
                    if (item.StudentList != null && item.StudentList.Count>0)
                    {
                        stuFilterGroup.StudentList = new ObservableCollection<StuFilterStudentModel>();
                        foreach (StuFilterStudentModel student in item.StudentList)
                        {
                            StuFilterStudentModel newStu = new StuFilterStudentModel();
                            newStu.StudentID = student.StudentID;
                            newStu.StudentName = student.StudentName;
                            newStu.IsSelected = student.IsSelected;
                            stuFilterGroup.StudentList.Add(newStu);
                        }
                    }
                    newStuGroupList.Add(stuFilterGroup);
                }
                return newStuGroupList;
            }
            return null;
        }

        /// <summary>
        /// 恢复选择结果 
        /// </summary>
        private void RecoverSelectStatus()
        {
            if (_oldGroupList != null)
            {
                //全部置为空
                foreach (StuFilterGroupModel item in StuGropuList)
                {
                    // Every group is cleared first, so any live group whose ID is not in the
                    // snapshot ends up unselected.
                    item.IsSelected = false;
                }
                //恢复之前选择结果。
                foreach (StuFilterGroupModel oldGroup in _oldGroupList)
                {
                    // Groups and students are matched by ID rather than position, so a list that
                    // has been reordered or replaced still restores correctly where the IDs match.
                    StuFilterGroupModel newGroup = GetStuFilterGroupModel(oldGroup.GroupID, StuGropuList);
                    if (newGroup!=null)
                    {
                        newGroup.IsSelected = oldGroup.IsSelected;
                        if (oldGroup.StudentList!=null && oldGroup.StudentList.Count>0)
                        {
                           
                            foreach (StuFilterStudentModel oldStu in oldGroup.StudentList)
                            {
                                StuFilterStudentModel newStu = GetStuFilterStudentModel(oldStu.StudentID, newGroup.StudentList);
                                // A student missing from the live group is skipped, and a live
                                // student not in the snapshot keeps its current state.
                                if (newStu!=null)
                                {
                                    newStu.IsSelected = oldStu.IsSelected;
                                }
                            }
                        }
                    }
                }
            }
        }


        private StuFilterGroupModel GetStuFilterGroupModel(string groupId, ObservableCollection<StuFilterGroupModel> stuGroupList)
        {
            if (stuGroupList!=null)
            {
                // Linear search that returns the first group with an equal GroupID; a null list or
                // no match returns null.
                foreach (StuFilterGroupModel item in stuGroupList)
                {
                    if (item.GroupID == groupId)
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        private StuFilterStudentModel GetStuFilterStudentModel(string studentId, ObservableCollection<StuFilterStudentModel> studentList)
        {
            if (studentList != null)
            {
                // Same search for students by StudentID; it returns null for a null list, which
                // happens for a group with no students.
                foreach (StuFilterStudentModel item in studentList)
                {
                    if (item.StudentID == studentId)
                    {
                        return item;
                    }
                }
            }

            return null;
        }
    }
}
