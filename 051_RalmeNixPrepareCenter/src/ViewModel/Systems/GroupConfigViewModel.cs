/*
 * Loads a class's seated students and their groups through JSON services, and lets the user
 * regroup them by column, by row, by quadrant or by a snake walk over pairs of columns, then
 * submits the result. StudentTable, GroupList, totalCount, totalrow and totalcolumn are shared
 * state that LoadCommandExecute rebuilds and every grouping command then reads and mutates.
 * StudentTable holds one studentInfo[] per column, indexed by row. AddStudent and RemoveStudent
 * keep GroupList in step with each student's TeamNo. A record must be loaded before reloads,
 * submits or SetDefaultGroup, because they all read CurrentRecord; a successful submit reloads and
 * then queues SetDefaultGroup.
 */
using AddinService;
using AddinService.Interface.BusinessFramework;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.JsonModel.Topic.GetClassStudents;
using RalmeNix.JsonModel.Topic.GetTeachClassList;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.PrepareCenter.Language;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;

using RalmeNix.LaunchMVVM.Command;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.JsonModel.Topic.SubmitClassTeam;
using RalmeNix.Core;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources;
using RalmeNix.JsonModel.Topic.ArrangeStudentSeats;
using RalmeNix.JsonModel.Topic.ModifyClassTeam;

namespace RalmeNix.PrepareCenter.ViewModel.Systems
{
    public partial class GroupConfigViewModel : ViewModelBase
    {
        /// <summary>
        /// Upper bound on the number of groups: initGroup stops after index 19,
        /// AddGroupCommandExecute refuses a 21st numbered group, and the column, row and submit
        /// paths pin group numbers at this value.
        /// </summary>
        public const int MAX_GROUP = 20;
        /// <summary>
        /// 总计数量
        /// </summary>
        private int totalCount = 0;
        /// <summary>
        /// 总列数
        /// </summary>
        private int totalcolumn = 0;
        /// <summary>
        /// 总行数
        /// </summary>
        private int totalrow = 0;

        /// <summary>
        /// 当前选中的小组
        /// </summary>
        private groupInfo currentSelectGroup;

        /// <summary>
        /// Reset to false after a submit, including the early return when there is no StudentTable.
        /// </summary>
        public bool IsCanceled;

        /// <summary>
        /// Set by every edit path, including AddStudent and RemoveStudent. Because loading calls
        /// AddStudent, LoadCommandExecute clears it again at its end, as does a successful submit.
        /// </summary>
        public bool hasChange;
        #region 属性

        /// <summary>
        /// 当前班级
        /// </summary>
        Record CurrentRecord
        {
            // Set only when LoadCommandExecute receives a non-null record; reloads with null,
            // SubmitCommandExecute, SetDefaultGroup and SetGroupStatus all read it and need it
            // already set.
            get;
            set;
        }
        /// <summary>
        /// 总数
        /// </summary>
        public int TotalStuNum
        {
            get
            {
                // Counts the students placed in the seat table. Students without a seat are left
                // out when the server supplied seats, but AutoSetTable seats and counts every
                // student.
                return this.totalCount;
            }
        }
        /// <summary>
        /// 学生分组列表
        /// </summary>
        public ObservableCollection<groupInfo> GroupList
        {
            get
            {
                // The getter replaces null with a new empty collection, so the GroupList != null
                // checks elsewhere always pass, even right after LoadCommandExecute assigns null.
                return _groupList ?? (_groupList = new ObservableCollection<groupInfo>());
            }
            set
            {
                _groupList = value;
                // The whole collection is replaced by initGroup, InitGroup and loading, so the
                // view needs this notification rather than only collection-change events.
                RaisePropertyChanged("GroupList");
            }
        }
        private ObservableCollection<groupInfo> _groupList;


        /// <summary>
        /// 允许编辑分组
        /// </summary>
        public bool GroupStatusEnabled
        {
            get
            {
                // Always the inverse of GroupStatus once SetGroupStatus has run.
                return _groupStatusEnabled;
            }
            set
            {
                _groupStatusEnabled = value;
                RaisePropertyChanged("GroupStatusEnabled");
            }
        }
        private bool _groupStatusEnabled;

        /// <summary>
        /// 班级名称
        /// </summary>
        public string ClassName
        {
            get
            {
                return this._className;
            }
            set
            {
                this._className = value;
                RaisePropertyChanged("ClassName");
            }
        }
        private string _className;
        /// <summary>
        /// 学生列表剩余人数
        /// </summary>
        public string Remainder
        {
            get
            {
                // Text is built by UpdateRemainderNum from the grouped count and totalCount.
                return this._remainder;
            }
            set
            {
                this._remainder = value;
                RaisePropertyChanged("Remainder");
            }
        }
        private string _remainder;

        /// <summary>
        /// 学生信息列表
        /// </summary>
        public object[] StudentTable
        {
            get
            {
                // Column-major: each element is a studentInfo[] with totalrow entries. Empty seats
                // hold a new studentInfo whose userId is null, so the elements themselves are not
                // null after a load.
                return this._studentTable;
            }
            set
            {
                this._studentTable = value;
                RaisePropertyChanged("StudentTable");
            }
        }
        private object[] _studentTable;

        /// <summary>
        /// 是否已分组
        /// </summary>
        public bool GroupStatus
        {
            get
            {
                // True when the record status is "2"; SetDefaultGroup only acts when this is true.
                return this._groupStatus;
            }
            set
            {
                this._groupStatus = value;
                RaisePropertyChanged("GroupStatus");
            }
        }
        private bool _groupStatus;

        /// <summary>
        /// 自动分组按钮可见性
        /// </summary>
        public Visibility AutoGroupVisibility
        {
            get
            {
                //隐藏：1,2,3人小组，不能形成小组，所以隐藏。
                if (this.totalCount <= 4)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        #endregion

        #region 命令列表

        /// <summary>
        /// 查询命令
        /// </summary>
        public ICommand LoadCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 新增分组命令
        /// </summary>
        public ICommand AddGroupCommand
        {
            get;
            set;
        }
        /// <summary>
        /// 删除分组命令
        /// </summary>
        public ICommand DeleteGroupCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 提交命令
        /// </summary>
        public ICommand SubmitCommand { get; set; }

        /// <summary>
        /// 分班变更命令
        /// </summary>
        public ICommand OnSectionChangedCommand { get; set; }

        /// <summary>
        /// 自动分组命令
        /// </summary>
        public ICommand ReGroupCommand { get; set; }

        /// <summary>
        /// 清除分组命令
        /// </summary>
        public ICommand ClearGroupCommand { get; set; }


        /// <summary>
        /// 新增方案
        /// </summary>
        public ICommand AddSchemeCommand { get; set; }
        #endregion

        #region 初始化
        public GroupConfigViewModel()
        {
            // LoadCommand takes the Record to show, and ReGroupCommand takes the ratio string that
            // ReGroupCommandExecute parses.
            LoadCommand = new RelayCommand<Record>(LoadCommandExecute);
            AddGroupCommand = new RelayCommand(AddGroupCommandExecute);
            DeleteGroupCommand = new RelayCommand<groupInfo>(DeleteGroupCommandExecute);
            SubmitCommand = new RelayCommand(SubmitCommandExecute);
            OnSectionChangedCommand = new RelayCommand(OnSectionChangedCommandExecute);
            ReGroupCommand = new RelayCommand<string>(ReGroupCommandExecute);
            // The clear command is enabled only while GroupList has at least two entries.
            ClearGroupCommand = new RelayCommand(ClearGroupCommandExecute,  ClearGroupCommand_CanExcute);
        }

        /// <summary>
        /// The class changed: its students and groups are loaded again.
        /// </summary>
        private void OnSectionChangedCommandExecute()
        {
            // Passing null keeps CurrentRecord and re-requests its students and groups.
            LoadCommandExecute(null);
        }

        private bool ClearGroupCommand_CanExcute()
        {
            return GroupList != null && GroupList.Count > 1;
        }

        private void ClearGroupCommandExecute()
        {
            // Cancelling the confirmation leaves groups and students untouched.
            if (MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.PrepareCenter_GroupClear, MsgButton.OkCancel, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == MsgResult.Cancel)
            {
                return;
            }
            if (GroupList != null)
            {
                // initGroup(0) replaces GroupList with an empty collection, dropping every group
                // and its member list.
                this.initGroup(0);
            }
            if (StudentTable != null)
            {
                foreach (object studentTable in StudentTable)
                {
                    foreach (studentInfo student in studentTable as studentInfo[])
                    {
                        if (student != null && student.userId != null)
                        {
                            // Only real students (non-null userId) are reset; blank seats are left
                            // as they are.
                            student.TeamNo = 0;
                        }
                    }
                }
            }
            //如果当前正在编辑小组，取消当前小组
            currentSelectGroup = null;

            hasChange = true;
        }

        public override void ClearUp()
        {
            // Drops the reference to the selected group before the base class clean-up runs.
            this.currentSelectGroup = null;
            base.ClearUp();
        }

        public void SetDefaultGroup()
        {
            // Only a record already marked as grouped is pushed to the server again with status
            // "2".
            if (!GroupStatus)
            {
                return;
            }
            IService<ModifyClassTeamReq, ModifyClassTeamResp> service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ModifyClassTeamReq, ModifyClassTeamResp>();
            ModifyClassTeamResp resp;
            ModifyClassTeamReq params1 = new ModifyClassTeamReq() { classId = CurrentRecord.ClassId, teacherId = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userAccount, historyRecordId = CurrentRecord.historyRecordId, recordName = CurrentRecord.recordName, status = "2" };
            // On success the response is not read; only a failure shows the save-failed popup.
            if (!service.GetJsonData(params1, out resp))
            {
                MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_SaveFailed, true);
            }
        }

        /// <summary>
        /// 点击自动分组按钮
        /// </summary>
        /// <param name="radio"></param>
        /// <returns></returns>
        private bool ReGroupCommand_CanExcute(string radio)
        {
            // With no students, or no ratio, auto grouping is refused.
            if (totalCount == 0 || string.IsNullOrEmpty(radio))
            {
                return false;
            }
            double groupValue;
            // A value above 1 is a group count. A value of 1 or below is read as a per-person
            // fraction: "0.25" gives 1/0.25 = 4 people per group, so at least 4 students are
            // needed. "-1" gives -1 and "1" gives 1, so the row and column modes pass whenever
            // students exist.
            double.TryParse(radio, out groupValue);
            if (groupValue > 1)
            {
                return totalCount >= groupValue;
            }
            int groupNum = (int)(1 / groupValue);
            return totalCount >= groupNum;
        }

        private void ReGroupCommandExecute(string radio)
        {
            if (string.IsNullOrEmpty(radio))
            {
                return;
            }
            // A refused ratio shows a prompt and changes nothing.
            if (!ReGroupCommand_CanExcute(radio))
            {
                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("PrepareCenter_SmallToGroup"), GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            if (totalCount == 0)
            {
                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("PrepareCenter_NoToGroupTips"), GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            }
            // "1" groups by column, "-1" by row, "4" tries quadrants first, and any other ratio
            // goes to the snake walk in Palindrome.
            switch (radio)
            {
                case "1":
                    {
                        // Counts the columns that contain at least one real student, capped at
                        // MAX_GROUP. For example, 6 columns with one empty give 5 groups.
                        int maxGroup = 0;
                        //先获取StudentTable最大列
                        for (int i = 0; i < StudentTable.Length; i++)
                        {
                            studentInfo[] studentInfos = StudentTable[i] as studentInfo[];
                            if (studentInfos != null && !studentInfos.ToList().All(student => student.userId == null))
                            {
                                if (maxGroup < MAX_GROUP)
                                {
                                    maxGroup++;
                                }
                                else
                                {
                                    maxGroup = MAX_GROUP;
                                }
                            }
                        }

                        this.initGroup(maxGroup);
                        // Each non-empty column takes the next group number, so empty columns do
                        // not leave gaps. Columns 0, 1 and 3 occupied give groups 1, 2 and 3. Once
                        // the column index reaches MAX_GROUP, the number is pinned at MAX_GROUP.
                        int nGroup = 0;
                        //按列划分
                        for (int i = 0; i < StudentTable.Length; i++)
                        {
                            studentInfo[] studentInfos = StudentTable[i] as studentInfo[];
                            if (studentInfos != null && !studentInfos.ToList().All(student => student.userId == null))
                            {
                                if (i < MAX_GROUP)
                                {
                                    nGroup++;
                                }
                                else
                                {
                                    nGroup = MAX_GROUP;
                                }
                                foreach (studentInfo stu in studentInfos)
                                {
                                    if (stu != null && stu.userId != null)
                                    {
                                        stu.TeamNo = nGroup;
                                        this.AddStudent(stu, nGroup);
                                    }
                                }
                            }
                        }
                        break;
                    }
                case "-1":
                    {
                        // availableGroup marks the rows that contain at least one seated student.
                        // InitGroup then creates one group for each marked row, numbered
                        // consecutively.
                        int[] availableGroup = new int[MAX_GROUP];
                        //先获取StudentTable最大行
                        for (int i = 0; i < totalrow; i++)
                        {
                            // Stays true only if this row's seat is empty in every column; a false
                            // value marks the row as occupied.
                            bool isvalidate = true;
                            for (int j = 0; j < totalcolumn; j++)
                            {
                                studentInfo[] studentInfos = StudentTable[j] as studentInfo[];
                                if (studentInfos != null)
                                {
                                    // Indexing by row relies on every column array having totalrow
                                    // entries, as the table builders guarantee.
                                    isvalidate &= studentInfos[i].userId == null;
                                }
                            }
                            if (!isvalidate)
                            {
                                if (i < MAX_GROUP)
                                {
                                    availableGroup[i] = 1;
                                }
                                else
                                {
                                    availableGroup[11] = i;
                                }
                            }
                        }
                        InitGroup(availableGroup);
                        // Group numbers start at 1 and advance only after an occupied row, so rows
                        // 0 and 2 occupied with row 1 empty give groups 1 and 2. Rows at index
                        // MAX_GROUP or beyond reset to MAX_GROUP each time and all land in that
                        // group.
                        int nGroup = 1;
                        //按行划分
                        for (int i = 0; i < totalrow; i++)
                        {
                            if (i >= MAX_GROUP)
                            {
                                nGroup = MAX_GROUP;
                            }
                            else if (availableGroup[i] == 0)
                            {
                                continue;
                            }
                            for (int j = 0; j < totalcolumn; j++)
                            {
                                studentInfo[] studentInfos = StudentTable[j] as studentInfo[];
                                if (studentInfos != null)
                                {
                                    studentInfo student = studentInfos[i];
                                    if (student.userId != null)
                                    {
                                        student.TeamNo = nGroup;
                                        this.AddStudent(student, nGroup);
                                    }
                                }
                            }
                            nGroup++;
                        }
                        break;
                    }
                case "4":
                    {
                        // Four empty groups are created before CheckFourRegion fills them. On
                        // failure, Palindrome calls initGroup again, which drops the partial
                        // quadrant groups and reassigns every seated student it visits.
                        this.initGroup(4);
                        //分块
                        if (!this.CheckFourRegion())
                        {
                            this.Palindrome(radio);
                        }
                        break;
                    }
                default:
                    {
                        // Covers group counts such as "2" and fractions such as "0.5".
                        Palindrome(radio);
                        break;
                    }
            }
            currentSelectGroup = null;
            // TeamNo changes happen inside the existing arrays, so the count text and the
            // StudentTable binding are refreshed explicitly.
            this.UpdateRemainderNum();
            RaisePropertyChanged("StudentTable");

            hasChange = true;
        }



        /// <summary>
        /// Splits students evenly and walks the seats so that neighbours share a group. With a
        /// count of 4 and 23 students, personCount is 5 and remainCount is 3. The remainder branch
        /// adds a 6th member and then moves on, so the groups end up with 6, 6, 6 and 5. With a
        /// fraction such as 0.25 and 10 students, 4 per group gives ceil(10/4) = 3 groups filled 4,
        /// 4 and 2.
        /// </summary>
        private void Palindrome(string radio)
        {
            double groupValue;
            double.TryParse(radio, out groupValue);
            int personCount;
            int remainCount = 0;
            if (groupValue > 1)
            {
                personCount = totalCount / (int)groupValue;
                remainCount = totalCount % (int)groupValue;
                this.initGroup((int)groupValue);
            }
            else
            {
                personCount = (int)(1 / groupValue);
                this.initGroup((int)Math.Ceiling(totalCount / (double)personCount));
            }
            //二维回形
            int column = 0;
            int column_Top = column + 1;
            int row = 0;
            int col_Offset = 0;
            int nGroup = 1;
            int count = 0;
            int row_Offset = 1;
            int row_f = 1;
            // The walk covers two columns at a time (column and column_Top). It goes across the
            // pair, steps one row, and comes back. At the grid edge it jumps two columns and
            // reverses row direction. With 2 rows and 4 columns, the (column,row) order is
            // (0,0),(1,0),(1,1),(0,1),(2,1),(3,1),(3,0),(2,0).
            while (column < totalcolumn)
            {

                // With an odd column count, the last pair's second column lies outside the table
                // and is skipped.
                if (col_Offset < _studentTable.Length)
                {
                    studentInfo[] studentInfos = _studentTable[col_Offset] as studentInfo[];
                    if (studentInfos != null)
                    {
                        studentInfo student = studentInfos[row];
                        if (student != null && student.userId != null)
                        {

                            // Fills the current group to personCount. If a remainder is left, that
                            // group takes one extra member before the next group starts; otherwise
                            // the next student opens a new group.
                            if (count < personCount)
                            {
                                student.TeamNo = nGroup;
                                this.AddStudent(student, nGroup);
                                count += 1;
                            }
                            else if (remainCount > 0)
                            {
                                student.TeamNo = nGroup;
                                this.AddStudent(student, nGroup);
                                remainCount--;
                                count = 0;
                                nGroup += 1;
                            }
                            else
                            {
                                nGroup += 1;
                                student.TeamNo = nGroup;
                                this.AddStudent(student, nGroup);
                                count = 1;
                            }
                        }
                    }
                }
                // Turning happens when the next column step would leave the current pair. At that
                // point the row advances, or, past the top or bottom row, the walk shifts to the
                // next pair with col_Offset keeping the same side.
                if (col_Offset + row_Offset > column_Top || col_Offset + row_Offset < column)
                {
                    row_Offset = -row_Offset;
                    if (row + row_f >= totalrow || row + row_f < 0)
                    {
                        column += 2;
                        column_Top += 2;
                        col_Offset += 2;
                        row_f = -row_f;
                    }
                    else
                    {
                        row += row_f;
                    }
                }
                else
                {
                    col_Offset += row_Offset;
                }
            }
        }
        /// <summary>
        /// 检查是否需要田字格分组
        /// </summary>
        /// <returns></returns>
        private bool CheckFourRegion()
        {
            // Splits columns and rows by integer halves, so with 5 columns the halves are 0-1 and
            // 2-4. Groups 1 to 4 are low columns/low rows, high columns/low rows, low columns/high
            // rows and high columns/high rows. The method returns false as soon as a quadrant
            // holds no student, leaving the earlier quadrants assigned.
            int personCount = totalCount / 4;
            bool quadrantEmpty = true;
            for (int i = 0; i < StudentTable.Length / 2; i++)
            {
                studentInfo[] students = StudentTable[i] as studentInfo[];
                for (int j = 0; j < students.Length / 2; j++)
                {
                    studentInfo student = students[j];
                    quadrantEmpty &= student.userId == null;
                    if (student != null && student.userId != null)
                    {
                        student.TeamNo = 1;
                        this.AddStudent(student, 1);
                    }
                }
            }
            if (quadrantEmpty)
            {
                return false;
            }
            quadrantEmpty = true;
            for (int i = StudentTable.Length / 2; i < StudentTable.Length; i++)
            {
                studentInfo[] students = StudentTable[i] as studentInfo[];
                for (int j = 0; j < students.Length / 2; j++)
                {
                    studentInfo student = students[j];
                    quadrantEmpty &= student.userId == null;
                    if (student != null && student.userId != null)
                    {
                        student.TeamNo = 2;
                        this.AddStudent(student, 2);
                    }
                }
            }
            if (quadrantEmpty)
            {
                return false;
            }
            quadrantEmpty = true;
            for (int i = 0; i < StudentTable.Length / 2; i++)
            {
                studentInfo[] students = StudentTable[i] as studentInfo[];
                for (int j = students.Length / 2; j < students.Length; j++)
                {
                    studentInfo student = students[j];
                    quadrantEmpty &= student.userId == null;
                    if (student != null && student.userId != null)
                    {
                        student.TeamNo = 3;
                        this.AddStudent(student, 3);
                    }
                }
            }
            if (quadrantEmpty)
            {
                return false;
            }
            quadrantEmpty = true;
            for (int i = StudentTable.Length / 2; i < StudentTable.Length; i++)
            {
                studentInfo[] students = StudentTable[i] as studentInfo[];
                for (int j = students.Length / 2; j < students.Length; j++)
                {
                    studentInfo student = students[j];
                    quadrantEmpty &= student.userId == null;
                    if (student != null && student.userId != null)
                    {
                        student.TeamNo = 4;
                        this.AddStudent(student, 4);
                    }
                }
            }
            if (quadrantEmpty)
            {
                return false;
            }
            // The quadrants cover every seated student and each must hold at most totalCount/4.
            // Acceptance therefore needs totalCount divisible by 4 with exactly equal quadrants:
            // 20 students need 5 per quadrant, while 21 always fail.
            if (GroupList != null && GroupList.Any(group => group.studentInfoList != null && group.studentInfoList.Count > personCount))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 初始化小组
        /// </summary>
        /// <param name="availableGroup"></param>
        private void InitGroup(int[] availableGroup)
        {
            // Each non-zero flag yields the next consecutive group with its matching name. The
            // array has MAX_GROUP entries, so at most 20 groups result.
            GroupList = new ObservableCollection<groupInfo>();
            int nGroup = 0;
            foreach (int i in availableGroup)
            {
                if (i == 0)
                {
                    continue;
                }
                groupInfo group = new groupInfo() { groupNo = (nGroup + 1).ToString(), groupName=GlobalLanguage.LanguageFactory.LanguageKeys.Groups[nGroup]};
                this.GroupList.Add(group);
                nGroup++;
            }
        }

        /// <summary>
        /// 保存命令执行
        /// </summary>
        private void SubmitCommandExecute()
        {
            #region 分组情况检查

             // For seated students only: allFlag means every one has teamNo > 0, existFlag means
             // at least one does not, and noneFlag means none does.
             bool allFlag = true;
             bool existFlag = false;
             bool noneFlag = true;

            // Without a table, a success popup is shown and nothing is sent.
            if (StudentTable == null)
            {
                MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_SaveSuccess, true);
                this.IsCanceled = false;
                return;
            }

            for (int i = 0; i < StudentTable.Length; i++)
            {
                 allFlag &= (StudentTable[i] as studentInfo[]).All(student => student.userId == null || student.teamNo > 0);
                //存在未分组的学生
                bool existsNone = (StudentTable[i] as studentInfo[]).Any(student => student.userId != null && student.teamNo <= 0);
                existFlag = existFlag || existsNone;

                noneFlag &= (StudentTable[i] as studentInfo[]).All(student => student.userId == null || student.teamNo <= 0);
            }
            // Blocks only a mixed state. With 30 seated students, 28 grouped and 2 not, the save
            // is refused; all 30 ungrouped or all grouped passes.
            if (!allFlag && existFlag && !noneFlag)
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.PrepareCenter_StudentsOutGroup, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            #endregion

            #region 小组检查
            if (GroupList != null)
            {
                // Any real group left empty blocks the save; add-button entries are ignored.
                bool existsNone = GroupList.Any(g => !g.IsAddButton && (g.studentInfoList == null || g.studentInfoList.Count == 0));
                if (existsNone)
                {
                    MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("PrepareCenter_StudentOutGroups"), GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    return;
                }
            }
            #endregion

            // Groups with members are renumbered consecutively in list order, capped at MAX_GROUP,
            // and orderno records each member's position from 0. Entries with no groupNo, such as
            // the unseated-students group, are left out of the submitted list.
            int s_number = 1;
            List<studentInfo> studentInfoList = new List<studentInfo>();
            if (this.GroupList != null)
            {
                foreach (groupInfo groupInfo in this.GroupList)
                {
                    if (!groupInfo.IsAddButton && !string.IsNullOrEmpty(groupInfo.groupNo) && groupInfo.studentInfoList != null && groupInfo.studentInfoList.Count > 0)
                    {
                        int n_number = 0;
                        foreach (studentInfo stu in groupInfo.studentInfoList)
                        {
                            stu.TeamNo = s_number >= MAX_GROUP ? MAX_GROUP : s_number;
                             stu.teamName=groupInfo.groupName ;
                            stu.orderno = n_number;
                            n_number++;
                        }
                        studentInfoList.AddRange(groupInfo.studentInfoList);
                        s_number++;
                    }
                }
            }
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SubmitClassTeamReq, SubmitClassTeamResp>();
            SubmitClassTeamResp resp;
            var param = new SubmitClassTeamReq()
            {
                historyRecordId = CurrentRecord.historyRecordId,
                classId = CurrentRecord.ClassId,
                status = CurrentRecord.status,
                recordName = CurrentRecord.recordName,
                teacherId = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userAccount,
                studentInfoList = studentInfoList
            };
            // On success the old historyRecordId is kept when the response has none, the status is
            // taken from the response, and the screen reloads. SetDefaultGroup is queued on the
            // dispatcher so that it runs after this reload.
            if (service.GetJsonData(param, out resp))
            {
                CurrentRecord.historyRecordId = String.IsNullOrEmpty(resp.historyRecordId) ? CurrentRecord.historyRecordId : resp.historyRecordId;
                CurrentRecord.status = resp.status;

                MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_SaveSuccess, true);
                this.LoadCommandExecute(null);
                this.IsCanceled = false;
                this.hasChange = false;
                DispatcherUtils.BeginInvoke(() => { SetDefaultGroup(); });
            }
            else
            {
                MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_SaveFailed, true);
            }
        }
        /// <summary>
        /// 删除分组命令
        /// </summary>
        /// <param name="deleteGroup"></param>
        private void DeleteGroupCommandExecute(groupInfo deleteGroup)
        {
            // Confirmation is asked only when the group still has members.
            if (deleteGroup.studentInfoList != null && deleteGroup.studentInfoList.Count > 0)
            {
                if (MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.PrepareCenter_StudentsExist, MsgButton.OkCancel, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == MsgResult.Cancel)
                {
                    return;
                }
            }
            // Later groups shift down by one and the deleted group's members go to 0. Deleting
            // group 2 of 4 moves group 3 to 2 and group 4 to 3.
            foreach (groupInfo group in this.GroupList)
            {
                if (Convert.ToInt32(group.groupNo) > Convert.ToInt32(deleteGroup.groupNo) && group.studentInfoList != null)
                {
                    foreach (studentInfo stu in group.studentInfoList)
                    {
                        int teamNo = stu.TeamNo;
                        stu.TeamNo = teamNo - 1;
                    }
                }
            }
            if (deleteGroup.studentInfoList != null)
            {
                foreach (studentInfo stu2 in deleteGroup.studentInfoList)
                {
                    stu2.TeamNo = 0;
                }
            }
            // The list is rebuilt as fresh empty groups. Only students in StudentTable are
            // re-added, by their adjusted TeamNo, and AddStudent ignores TeamNo 0, so the deleted
            // group's members stay out.
            this.initGroup(this.GroupList.Count - 1);
            if (this.StudentTable != null)
            {
                foreach (object table in this.StudentTable)
                {
                    foreach (studentInfo student in table as studentInfo[])
                    {
                        if (student != null && student.userId != null)
                        {
                            this.AddStudent(student, student.TeamNo);
                        }
                    }
                }
            }
            //如果当前正在编辑小组，取消当前小组
            if (this.currentSelectGroup != null && this.currentSelectGroup.groupNo == deleteGroup.groupNo)
            {
                this.currentSelectGroup = null;
            }

            hasChange = true;
        }

        /// <summary>
        /// 新增分组命令
        /// </summary>
        private void AddGroupCommandExecute()
        {
            if (this.GroupList != null)
            {
                // Only entries with a group number count, so the unseated-students group does not
                // use up a slot. The new group is numbered count+1 and named Groups[count].
                int count = this.GroupList.Count((groupInfo o) => !string.IsNullOrEmpty(o.groupNo));
                if (count >= MAX_GROUP) //最大20组
                {
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.PrepareCenter_GroupCount, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    return;
                }
                groupInfo groupInfo = new groupInfo() { groupNo = (count + 1).ToString(),groupName= GlobalLanguage.LanguageFactory.LanguageKeys.Groups[count] };
                this.GroupList.Add(groupInfo);

                hasChange = true;
            }
        }

        /// <summary>
        /// 查询命令执行
        /// </summary>
        /// <param name="record"></param>
        private void LoadCommandExecute(Record record)
        {
            bool isCreate = false;
            if (record != null)
            {
                CurrentRecord = record;
                // A record without historyRecordId is treated as new: server groups are ignored
                // and every student's team values are reset to -1.
                isCreate = string.IsNullOrEmpty(record.historyRecordId);
                ClassName = record.ClassName;
            }
            // Cleared before the request so nothing from the previous class survives a failed
            // load.
            StudentTable = null;
            GroupList = null;

            GetClassStudentsResp classStudent;
            GetClassStudentsReq param = new GetClassStudentsReq() { classId = CurrentRecord.ClassId };
            if (!String.IsNullOrEmpty(CurrentRecord.historyRecordId))
            {
                param.historyRecordId = CurrentRecord.historyRecordId;
            }

            var result = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetClassStudentsReq, GetClassStudentsResp>().GetJsonData(param, out classStudent);
            List<studentInfo> allList = new List<studentInfo>();

            if (result && classStudent != null)
            {
                var list = classStudent.studentInfoList;
                // An empty student list returns early with zero counts. This skips the visibility
                // update, the hasChange reset and the remainder text.
                if (list == null || list.Count == 0)
                {
                    totalCount = 0;
                    totalcolumn = 0;
                    totalrow = 0;
                    return;
                }
                if (classStudent.groupList != null && classStudent.groupList.Count > 0 && !isCreate)
                {
                    this.GroupList = new ObservableCollection<groupInfo>(classStudent.groupList);
                }
                else
                {
                    foreach (studentInfo item in list)
                    {
                        item.teamId = null;
                        item.teamNo = -1;
                        item.TeamNo = -1;
                    }
                    initGroup(0);
                }
                totalrow = classStudent.totalRow;
                totalcolumn = classStudent.totalColumn;
                // Builds totalColumn arrays of totalRow blank seats, which the grouping and
                // seat-submit paths index as [column][row].
                object[] tempTable = new object[classStudent.totalColumn];
                for (int i = 0; i < totalcolumn; i++)
                {
                    studentInfo[] students1 = new studentInfo[totalrow];
                    for (int j = 0; j < totalrow; j++)
                    {
                        students1[j] = new studentInfo();
                    }
                    tempTable[i] = students1;
                }

                totalCount = 0;

                foreach (studentInfo s in list)
                {
                    //有nodark信息处理
                    if (s.column >= 0 && s.row >= 0)
                    {
                        this.AddStudent(s, s.TeamNo);
                        (tempTable[s.column] as studentInfo[])[s.row] = s;
                        totalCount++;
                    }
                    else
                    {
                        allList.Add(s);
                    }
                }

                // Unseated students are merged into groups only when at least one student has a
                // seat. With no seats at all, AutoSetTable lays everyone out instead.
                if (totalCount > 0)
                {
                    AddNoSeatStuToGroup(allList);
                }

                StudentTable = tempTable;
            }
            if (totalCount == 0 && classStudent != null)
            {
                AutoSetTable(classStudent.studentInfoList);
            }

            if (GroupList != null)
            {
                foreach (groupInfo temp in GroupList)
                {
                    // Members are re-sorted by orderno, the order SubmitCommandExecute assigns on
                    // save.
                    temp.studentInfoList = new ObservableCollection<studentInfo>(temp.studentInfoList.OrderBy(o => o.orderno));
                }
            }

            RaisePropertyChanged("AutoGroupVisibility");

            // Clears the flag set by AddStudent during loading, so a fresh load does not count as
            // an edit.
            hasChange = false;
            UpdateRemainderNum();

        }

        /// <summary>
        /// 无位置学生入组
        /// </summary>
        /// <param name="studentInfos"></param>
        private void AddNoSeatStuToGroup(List<studentInfo> studentInfos)
        {
            // Nothing happens without groups or without unseated students.
            if (GroupList == null || GroupList.Count < 1 || studentInfos == null || studentInfos.Count < 1)
            {
                return;
            }
            // When the only entry has no group number, a separate unseated-students group with a
            // null groupNo is put in front of it.
            if (GroupList.Count == 1 && string.IsNullOrEmpty(GroupList[0].groupNo))
            {
                groupInfo g = new groupInfo() { groupNo = null, groupName= GlobalLanguage.LanguageFactory.GetStringByKey("PrepareCenter_OutSeatStudents"), studentInfoList = new ObservableCollection<studentInfo>() };
                CollectionUtils.AddRange(g.studentInfoList, studentInfos);
                GroupList.Insert(0, g);
            }
            else
            {
                // Otherwise the fallback is the group numbered Count-1; with 5 entries that is
                // group "4". Students with a TeamNo matching a group join it, and the rest join
                // the fallback unless a member with the same userId is already there. If no such
                // fallback group with a list exists, nobody is added.
                int maxGroup = GroupList.Count - 1;
                groupInfo tempGroup = GroupList.FirstOrDefault(item => item.groupNo == maxGroup.ToString());
                if (tempGroup != null && tempGroup.studentInfoList != null)
                {
                    foreach (studentInfo stu in studentInfos)
                    {
                        if (stu.TeamNo > 0)
                        {
                            groupInfo groupInfo = GroupList.FirstOrDefault(item => item.groupNo == stu.TeamNo.ToString());
                            if (groupInfo != null)
                            {
                                groupInfo.studentInfoList.Add(stu);
                                continue;
                            }
                        }
                        if (tempGroup.studentInfoList.FirstOrDefault(s => s.userId == stu.userId) == null)
                        {
                            tempGroup.studentInfoList.Add(stu);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 座位表
        /// </summary>
        private void AutoSetTable(List<studentInfo> studentInfoList)
        {
            #region 自动排课表
            if (studentInfoList != null)
            {
                // Students are seated in name order using culture-sensitive comparison.
                studentInfoList.Sort((x, y) => string.Compare(x.userName, y.userName));
                int student_number = studentInfoList.Count;//总人数
                // Picks a near-square grid. For 10 students, square is 4 and 4*3 = 12 >= 10 gives
                // 3 columns, but 3*3 = 9 < 10 keeps 4 rows. For 150 students, square is 13 and
                // columns start at 12, then are capped at 10, giving 15 rows.
                int square = (int)Math.Ceiling(Math.Sqrt(student_number));
                int row_number = square;
                int col_number = square;
                if (square * (square - 1) >= student_number)
                {
                    col_number = square - 1;
                }
                if ((square - 1) * (square - 1) >= student_number)
                {
                    row_number = square - 1;
                    col_number = square - 1;
                }
                if (col_number > 10)
                {
                    col_number = 10;
                    row_number = student_number / 10 + (student_number % 10 == 0 ? 0 : 1);
                }
                totalrow = row_number;
                totalcolumn = col_number;
                object[] tempTable = new object[col_number];
                for (int i = 0; i < col_number; i++)
                {
                    studentInfo[] students = new studentInfo[row_number];
                    for (int j = 0; j < row_number; j++)
                    {
                        students[j] = new studentInfo();
                    }
                    tempTable[i] = students;
                }
                this.totalCount = 0;
                for (int i = 0; i < studentInfoList.Count; i++)
                {
                    studentInfo student = studentInfoList[i];
                    // Seats fill row by row with 1-based numbers: with 3 columns, student 7 gets
                    // column 2, row 3. The table is then indexed by the student's column and row.
                    student.columnNum = i % col_number + 1;
                    student.rowNum = i / col_number + 1;
                    this.AddStudent(student, student.TeamNo);
                    (tempTable[student.column] as studentInfo[])[student.row] = student;
                    this.totalCount++;
                }
                StudentTable = tempTable;
                // The new layout is sent to the server through AsyncInvokeUtils; exceptions raised
                // by that call are logged and the local table is kept.
                try
                {
                    AsyncInvokeUtils.Invoke(SubmitStudentTable);
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Error, ex, "排座异常");
                }
            }
            #endregion
        }
        /// <summary>
        /// 提交排课表
        /// </summary>
        private void SubmitStudentTable()
        {
            #region 提交排课表
            // Transposes the column-major table into a [row, column] grid.
            string[,] stuids = new string[totalrow, totalcolumn];
            for (int i = 0; i < StudentTable.Length; i++)
            {
                object table = StudentTable[i];
                for (int j = 0; j < (table as studentInfo[]).Length; j++)
                {
                    studentInfo stuInfo = (table as studentInfo[])[j];
                    if (stuInfo != null)
                    {
                        stuids[j, i] = stuInfo.userId;
                    }
                    else
                    {
                        stuids[j, i] = null;
                    }
                }
            }
            // Builds one list per row holding every column's userId, with empty or null ids stored
            // as null so each row keeps totalcolumn entries. The service response is not read.
            List<List<string>> stus = new List<List<string>>(totalrow);
            for (int i = 0; i < totalrow; i++)
            {
                List<string> StudentCol = new List<string>(totalcolumn);
                for (int j = 0; j < totalcolumn; j++)
                {
                    if (!string.IsNullOrEmpty(stuids[i, j]))
                    {
                        StudentCol.Add(stuids[i, j]);
                    }
                    else
                    {
                        StudentCol.Add(null);
                    }
                }
                stus.Add(StudentCol);
            }
            ArrangeStudentSeatsResp resp;
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ArrangeStudentSeatsReq, ArrangeStudentSeatsResp>().GetJsonData(new ArrangeStudentSeatsReq() { classId = CurrentRecord.ClassId, studentIds = stus }, out resp); 
            #endregion
        }

        /// <summary>
        /// 初始化小组
        /// </summary>
        /// <param name="groupNum"></param>
        private void initGroup(int groupNum)
        {
            ObservableCollection<groupInfo> groupNumList = new ObservableCollection<groupInfo>();
            for (int i = 0; i < groupNum; i++)
            {
                // Group numbers are 1-based text while names come from the 0-based Groups table.
                // The i <= 19 guard limits the list to MAX_GROUP entries, and a zero or negative
                // groupNum yields an empty list.
                if (i <= 19)
                {

                    groupInfo g = new groupInfo() { groupNo = (i + 1).ToString(), groupName=GlobalLanguage.LanguageFactory.LanguageKeys.Groups[i] };
                    groupNumList.Add(g);
                }
            }
            this.GroupList = groupNumList;
        }

        /// <summary>
        /// Moves each student out of its current group and into the group numbered teamNo, which
        /// must be numeric text for Convert.ToInt32.
        /// </summary>
        internal void ReGroup(List<studentInfo> list, string teamNo)
        {
            foreach (studentInfo currentStu in list)
            {
                RemoveStudent(currentStu, currentStu.TeamNo);
                currentStu.TeamNo = Convert.ToInt32(teamNo);
                AddStudent(currentStu, currentStu.TeamNo);
            }
            hasChange = true;
        }

        internal void UpdateRemainderNum()
        {
            int SetNum = 0;
            if (StudentTable != null)
            {
                // Counts table entries whose TeamNo is not -1 and whose studentName is set, so
                // blank seats are not counted. With 18 of 25 grouped, the text shows 18 and 25.
                SetNum = StudentTable.Cast<studentInfo[]>().SelectMany(column => column).Count(student => student.TeamNo != -1 && !string.IsNullOrEmpty(student.studentName));
            }
            this.Remainder = string.Format("(已分组人数{0}/{1})", SetNum, totalCount);
            // Each group is told to refresh its MemberCount binding, since member lists change in
            // place.
            foreach (groupInfo groupInfo in this.GroupList)
            {
                groupInfo.UpdateProper("MemberCount");
            }
        }
        /// <summary>
        /// 从分组中移除学生
        /// </summary>
        /// <param name="student"></param>
        /// <param name="index"></param>
        private void RemoveStudent(studentInfo student, int index)
        {
            // Nothing happens unless a group with that number exists and has a member list.
            if (GroupList.Any(group => group.groupNo == index.ToString()) && GroupList.First(group => group.groupNo == index.ToString()).studentInfoList != null)
            {
                GroupList.First(group => group.groupNo == index.ToString()).studentInfoList.Remove(student);
                hasChange = true;
            }
        }

        /// <summary>
        /// 添加学生到分组
        /// </summary>
        /// <param name="student"></param>
        /// <param name="index"></param>
        private void AddStudent(studentInfo student, int index)
        {
            // Index 0 or below, or a number with no group, leaves the student out. Every caller
            // passes the student's own TeamNo, so the name taken from Groups[TeamNo - 1] matches
            // the group.
            if (index > 0 && GroupList.Any(group => group.groupNo == index.ToString()))
            {
                 student.teamName=GlobalLanguage.LanguageFactory.LanguageKeys.Groups[student.TeamNo - 1];
                // The member that creates a group's list is marked userType "1", and later members
                // "2". The Contains checks keep a student from being listed twice.
                if (GroupList.First(group => group.groupNo == index.ToString()).studentInfoList == null)
                {
                    GroupList.First(group => group.groupNo == index.ToString()).studentInfoList = new ObservableCollection<studentInfo>();
                    student.userType = "1";
                    if (!GroupList.First(group => group.groupNo == index.ToString()).studentInfoList.Contains<studentInfo>(student))
                    {
                        GroupList.First(group => group.groupNo == index.ToString()).studentInfoList.Add(student);
                    }
                }
                else
                {
                    student.userType = "2";
                    if (!GroupList.First(group => group.groupNo == index.ToString()).studentInfoList.Contains<studentInfo>(student))
                    {
                        GroupList.First(group => group.groupNo == index.ToString()).studentInfoList.Add(student);
                    }
                }
                hasChange = true;
            }
        }

        /// <summary>
        /// 设置分组状态
        /// </summary>
        public void SetGroupStatus()
        {
            // Status "2" is the grouped state; editing is disabled while it holds.
            GroupStatus = ("2".Equals(CurrentRecord.status));
            GroupStatusEnabled =!GroupStatus;
        }
        #endregion
    }
}
