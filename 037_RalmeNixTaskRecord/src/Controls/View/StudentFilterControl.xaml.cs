/*
 * Implements a popup filter where the user ticks class groups and students, then confirms or
 * cancels. Setting the group list flattens every student into AllStudentList. A tri-state "all
 * classes" box mirrors the groups' own flags. On load, a deep copy of the current selection is
 * kept as a snapshot. Confirming collects the selected student IDs into StuSelectedIDList and
 * closes the host window. Cancelling, or the popup's BeforeClose hook, writes the snapshot back
 * onto the live models, so an aborted edit leaves the previous selection in place.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.UIResources.Controls;
using RalmeNix.TaskRecord.Controls.ViewModel;
using RalmeNix.TaskRecord.Service;
using MelroRex.LaunchUtils;
using System.Windows.Media.Animation;
using System.Windows.Resources;

namespace RalmeNix.TaskRecord.Controls.View
{
    /// <summary>
    ///     学生筛选控件
    /// </summary>
    [Serializable]
    public partial class StudentFilterControl : UserControl
    {
        #region 属性

        /// <summary>
        /// Each time a new collection is assigned, StuGroupListChanged runs and rebuilds the
        /// flattened student list.
        /// </summary>
        public static readonly DependencyProperty StuGropuListProperty =
            DependencyProperty.Register("StuGropuList",
            typeof(ObservableCollection<StuFilterGroupModel>),
            typeof(StudentFilterControl), new PropertyMetadata(new ObservableCollection<StuFilterGroupModel>(), StuGroupListChanged));

        /// <summary>
        /// Deep copy of the group and student selection taken on load, used by RecoverSelectStatus
        /// to undo changes that were never confirmed.
        /// </summary>
        private ObservableCollection<StuFilterGroupModel> _oldGroupList;
        /// <summary>
        /// Becomes true only when the user confirms with the submit button; closing or cancelling
        /// leaves it unchanged.
        /// </summary>
        public bool isOpenScreen = false;

        public ObservableCollection<StuFilterGroupModel> StuGropuList
        {
            get { return (ObservableCollection<StuFilterGroupModel>)GetValue(StuGropuListProperty); }
            set { SetValue(StuGropuListProperty, value); }
        }

        public static void StuGroupListChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            StudentFilterControl _this = sender as StudentFilterControl;
            if (_this == null)
            {
                return;
            }
            // The flat list is cleared first, so a null or empty group list leaves it empty rather
            // than stale.
            _this.AllStudentList.Clear();
            if (_this.StuGropuList == null || _this.StuGropuList.Count < 1)
            {
                return;
            }
            // Groups with null or empty student lists are skipped. For example, groups holding 2,
            // 0 and 4 students give AllStudentList 6 entries.
            foreach (var group in _this.StuGropuList)
            {
                if (group.StudentList != null && group.StudentList.Count >= 1)
                {
                    foreach (var stu in group.StudentList)
                    {
                        _this.AllStudentList.Add(stu);
                    }
                }
            }
            // The group border shows only when there are at least two groups. This step is reached
            // only when the list has at least one group, so an empty list leaves the border's
            // visibility unchanged.
            _this.border.Visibility = _this.StuGropuList.Count < 2 ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        ///  所有学生集合
        /// </summary>
        public ObservableCollection<StuFilterStudentModel> AllStudentList
        {
            get
            {
                if (_allStudentList == null)
                {
                    _allStudentList = new ObservableCollection<StuFilterStudentModel>();
                }
                return _allStudentList;
            }
        }

        /// <summary>
        ///  学生被选中的ID集合
        /// </summary>

        public ObservableCollection<string> StuSelectedIDList
        {
            get
            {
                if (_stuSelectedIDList == null)
                {
                    _stuSelectedIDList = new ObservableCollection<string>();
                }
                return _stuSelectedIDList;
            }
            set { _stuSelectedIDList = value; }
        }

        #endregion

        private ObservableCollection<StuFilterStudentModel> _allStudentList;
        private ObservableCollection<string> _stuSelectedIDList;

        public StudentFilterControl()
        {
            InitializeComponent();
        }

        private void stuFilterView_Loaded(object sender, RoutedEventArgs e)
        {
            border.Visibility = StuGropuList == null || StuGropuList.Count < 2 ? Visibility.Collapsed : Visibility.Visible;
            // Syncs the all-classes box with the groups' initial flags, then snapshots them so the
            // dialog can revert.
            if (StuGropuList != null) SetAllClassCheck();
            if (StuGropuList != null) _oldGroupList = Copy(StuGropuList);
            // Subscribing here lets closing the popup by other means restore the snapshot. Close
            // and RecoverSelectStatus remove the handler again.
            AiPopupWin.BeforeClose += RecoverSelectStatus;
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            isOpenScreen = true;
            // IDs are rebuilt from scratch on every confirm, so students who were deselected drop
            // out of the list.
            StuSelectedIDList.Clear();
            if (StuGropuList == null || StuGropuList.Count < 1)
            {
                Close();
                return;
            }
            foreach (var group in StuGropuList)
            {
                if (group.StudentList == null || group.StudentList.Count < 1) continue;

                foreach (var stu in group.StudentList)
                {
                    if (stu.IsSelected == true)
                    {
                        StuSelectedIDList.Add(stu.StudentID);
                    }
                }
            }
            // Close unhooks RecoverSelectStatus before closing the window, so the confirmed
            // selection is kept and not reverted.
            Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
            // The live models are reverted after the window closes, discarding any ticks made
            // since load.
            RecoverSelectStatus();
        }

        private void Close()
        {
            if (AiPopupWin.BeforeClose != null) AiPopupWin.BeforeClose -= RecoverSelectStatus;
            // Finds the enclosing Window in the visual tree. If there is none, only the handler is
            // removed and nothing is closed.
            var popWindow = VisualTreeUtils.GetParentObject<Window>(this, "window");
            if (popWindow != null)
            {
                popWindow.Close();
            }
        }

        private void cboAllClass_Checked(object sender, RoutedEventArgs e)
        {
            foreach (var groupModel in StuGropuList)
            {
                groupModel.IsSelected = true;
            }
            SetAllClassCheck();
        }

        private void cboAllClass_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (var groupModel in StuGropuList)
            {
                groupModel.IsSelected = false;
            }
            SetAllClassCheck();
        }

        /// <summary>
        /// Derives the all-classes state from the group flags. All true gives checked, all false
        /// gives unchecked, anything mixed gives indeterminate (null). For example, flags true,
        /// true, null give selCount 2 of 3 and unSelCount 0, so the result is null. A group whose
        /// flag is null counts toward neither tally, and an empty list also ends at null.
        /// </summary>
        private void SetAllClassCheck()
        {
            int selCount = 0;
            int unSelCount = 0;
            foreach (var groupModel in StuGropuList)
            {
                if (groupModel.IsSelected == true)
                {
                    selCount++;
                }
                else if (groupModel.IsSelected == false)
                {
                    unSelCount++;
                }
            }
            if (selCount > 0 && selCount == StuGropuList.Count)
                cboAllClass.IsChecked = true;
            else if (unSelCount > 0 && unSelCount == StuGropuList.Count)
                cboAllClass.IsChecked = false;
            else
                cboAllClass.IsChecked = null;
        }

        private void ChbGroup_OnClick(object sender, RoutedEventArgs e)
        {
            var chb = sender as CheckBox;
            if (chb != null)
            {
                // A user click that lands a group box on indeterminate is forced to false, so
                // clicks only switch a group between checked and unchecked.
                if (chb.IsChecked == null)
                    chb.IsChecked = false;
            }
            SetAllClassCheck();
        }

        private void ChbItem_OnClick(object sender, RoutedEventArgs e)
        {
            SetAllClassCheck();
        }

        /// <summary>
        /// Builds fresh group and student objects holding just the ID, name and selection flag.
        /// Later edits to the live models therefore do not change the snapshot. A group with no
        /// students gets a null StudentList in the copy.
        /// </summary>
        private ObservableCollection<StuFilterGroupModel> Copy(ObservableCollection<StuFilterGroupModel> stuGroupList)
        {
            if (stuGroupList != null)
            {
                ObservableCollection<StuFilterGroupModel> result = new ObservableCollection<StuFilterGroupModel>();
                foreach (var group in StuGropuList)
                {
                    StuFilterGroupModel copyGroup = new StuFilterGroupModel();
                    copyGroup.GroupID = group.GroupID;
                    copyGroup.GroupName = group.GroupName;
                    copyGroup.IsSelected = group.IsSelected;
                    if (group.StudentList != null && group.StudentList.Count > 0)
                    {
                        copyGroup.StudentList = new ObservableCollection<StuFilterStudentModel>();
                        foreach (var stu in group.StudentList)
                        {
                            var copyStu = new StuFilterStudentModel();
                            copyStu.StudentID = stu.StudentID;
                            copyStu.StudentName = stu.StudentName;
                            copyStu.IsSelected = stu.IsSelected;
                            copyGroup.StudentList.Add(copyStu);
                        }
                    }
                    result.Add(copyGroup);
                }
                return result;
            }
            return null;
        }

        private void RecoverSelectStatus()
        {
            if (_oldGroupList != null)
            {
                // Every live group is cleared first, so a group with no match in the snapshot ends
                // up unselected.
                foreach (var group in StuGropuList)
                {
                    group.IsSelected = false;
                }
                foreach (var oldGroup in _oldGroupList)
                {
                    // Groups and students are matched by ID rather than by reference, so the
                    // snapshot still applies if the live collection holds equal-ID objects. Live
                    // students missing from the snapshot keep their current flag.
                    var newGroup = GetStuFilterGroupModel(oldGroup.GroupID, StuGropuList);
                    if (newGroup != null)
                    {
                        newGroup.IsSelected = oldGroup.IsSelected;
                        if (oldGroup.StudentList != null && oldGroup.StudentList.Count > 0)
                        {
                            foreach (var stu in oldGroup.StudentList)
                            {
                                var newStu = GetStuFilterStudentModel(stu.StudentID, newGroup.StudentList);
                                if (newStu != null)
                                {
                                    newStu.IsSelected = stu.IsSelected;
                                }
                            }
                        }
                    }
                }
            }
            // Removes the BeforeClose handler so that a later close does not revert again.
            if (AiPopupWin.BeforeClose != null) AiPopupWin.BeforeClose -= RecoverSelectStatus;
        }

        /// <summary>
        /// Linear search by GroupID that returns the first match, or null when the list is null or
        /// has no match. GetStuFilterStudentModel does the same for StudentID.
        /// </summary>
        private StuFilterGroupModel GetStuFilterGroupModel(string groupId, ObservableCollection<StuFilterGroupModel> stuGroupList)
        {
            if (stuGroupList != null)
            {
                foreach (var s in stuGroupList)
                {
                    if (s.GroupID == groupId)
                        return s;
                }
            }
            return null;
        }

        private StuFilterStudentModel GetStuFilterStudentModel(string studentId, ObservableCollection<StuFilterStudentModel> studentList)
        {
            if (studentList != null)
            {
                foreach (var s in studentList)
                {
                    if (s.StudentID == studentId)
                        return s;
                }
            }
            return null;
        }
    }
}
