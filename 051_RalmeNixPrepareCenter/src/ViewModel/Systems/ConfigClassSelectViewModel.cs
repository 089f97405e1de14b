/*
 * Loads the current user's teaching classes and prepares each class's grouping-scheme records for
 * display. LoadCommand_Excute fetches the list through the JSON data service, keeps one entry per
 * classId and sorts by className descending. InfoConvert then carries over the previous selection
 * state and normalises each record list. If no class ends up selected, the first one is. The
 * constructor also subscribes the same load to MSG_GROUPCOMPLETED, so a finished grouping reloads
 * the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.JsonModel.Topic.GetTeachClassList;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.BusinessCommon;
using RalmeNix.GlobalLanguage;
using RalmeNix.PrepareCenter.View.Systems;

using AddinService.Message;
using RalmeNix.BusinessLaunchCommon;

namespace RalmeNix.PrepareCenter.ViewModel.Systems
{
    public class ConfigClassSelectViewModel:ViewModelBase
    {
        #region 成员变量
        private List<TeachClassInfo> _classList;
        private System.Windows.Input.ICommand _loadCommand;
        #endregion

        #region 构造函数
        public ConfigClassSelectViewModel()
        {
            IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
            // Unregistering this instance first keeps it at a single MSG_GROUPCOMPLETED
            // subscription.
            messangerService.GetMessanger().UnRegister(SystemMsg.MSG_GROUPCOMPLETED, this);
            messangerService.GetMessanger().Register(SystemMsg.MSG_GROUPCOMPLETED, LoadCommand_Excute, this);
        }
        #endregion

        #region Public Property
        public List<TeachClassInfo> ClassList
        {
            get { return _classList; }
            set { UpdateProper(ref _classList, value, "ClassList"); }
        }
        public System.Windows.Input.ICommand LoadCommand
        {
            get
            {
                if (this._loadCommand == null)
                {
                    this._loadCommand = new RelayCommand(new Action(this.LoadCommand_Excute));
                }
                return this._loadCommand;
            }
        }
        #endregion

        #region private method
        private void LoadCommand_Excute()
        {
            var req = new GetTeachClassReq();

            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTeachClassReq, GetTeachClassListRsp>().GetJsonData(req, (result, resp, ex) =>
            {
                if (result && resp != null && resp.classList != null)
                {
                    // Keeps the first class per classId and sorts by name descending. For example,
                    // entries A(id 1), B(id 2), A2(id 1) become B, A.
                    var classList = resp.classList.GroupBy(t => t.classId).Select(g => { return g.First(); }).OrderByDescending(t => t.className).ToList();
                    //将分组信息转换为新实体
                    InfoConvert(classList);

                    //获取班级默认选中，如没有，默认选中第一个
                    if (classList.Count > 0 && classList.Count(o => o.IsSelected) == 0)
                    {
                        classList[0].IsSelected = true;
                    }
                    // Assigned last because InfoConvert reads the previous ClassList to restore
                    // IsSelected; replacing it earlier would lose that state.
                    ClassList = classList;
                }
            }, true);
        }
        /// <summary>
        /// Works on each class in place. It restores IsSelected from the previous ClassList by
        /// classId. A class with no records gets one placeholder record, status "2", zero teams and
        /// IsAddButton set, and nothing else is done to it. Otherwise every record gets the class
        /// id, name and student count. groupNum is set to the record count, and the record with
        /// status "2" is moved to the front.
        /// </summary>
        public void InfoConvert(List<TeachClassInfo> classList)
        {
            foreach (var teachClassInfo in classList)
            {
                //使用上一次备课时的分组情况
                if (ClassList != null)
                {
                    var lastSelected = ClassList.FirstOrDefault(o => o.classId.Equals(teachClassInfo.classId));
                    if (lastSelected != null)
                    {
                        teachClassInfo.IsSelected = lastSelected.IsSelected;
                    }
                }

                if (teachClassInfo.recordList == null || teachClassInfo.recordList.Count == 0)
                {
                    teachClassInfo.recordList = new System.Collections.ObjectModel.ObservableCollection<Record>()
                    {
                        new Record()
                        {
                            recordName = LanguageFactory.GetStringByKey("PrepareCenter_GroupingScheme") + ConfigClassSelect.GetDefaultGroupSchemeName(0),
                            historyRecordId = null,
                            totalStudent = teachClassInfo.studentNum,
                            totalTeam = "0",
                            status = "2",
                            ClassId = teachClassInfo.classId,
                            ClassName = teachClassInfo.className,
                            IsAddButton = true
                        }
                    };
                    continue;
                }

                if (teachClassInfo.recordList.Count == 1)
                {
                    // With only one scheme, its delete button is hidden.
                    teachClassInfo.recordList[0].DeleteVisible = System.Windows.Visibility.Collapsed;
                }

                // If several records have status "2", the last one wins. Index 0 needs no move.
                // Statuses "1","2","1" move index 1 to the top.
                var focusRecordIndex = 0;
                //对于recordlist的每个元素都进行初始化
                for (var i = 0; i < teachClassInfo.recordList.Count; i++)
                {
                    var item = teachClassInfo.recordList[i];
                    item.ClassId = teachClassInfo.classId;
                    item.ClassName = teachClassInfo.className;
                    item.totalStudent = teachClassInfo.studentNum;
                    if (string.IsNullOrEmpty(item.recordName))
                    {
                        // Records with no name get the generic scheme-name text instead of an
                        // empty label.
                        item.recordName = LanguageFactory.GetStringByKey("PrepareCenter_GroupingSchemeName");
                    }
                    if (item.status == "2")
                    {
                        focusRecordIndex = i;
                    }
                }
                teachClassInfo.groupNum = teachClassInfo.recordList.Count.ToString();//由历史记录绘制界面
                if (focusRecordIndex > 0)
                {
                    //将原来被选中的分组情况置顶
                    teachClassInfo.recordList.Move(focusRecordIndex, 0);
                }
            }
        }
        public void ClassGroupsExpand(TeachClassInfo info)
        {
        }

        #endregion
    }
}
