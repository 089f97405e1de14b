/*
 * Builds and keeps in sync a selection grid for a release. The grid has one row per resource of
 * the first group in the bound ReleaseCondition and one column per group, with a tri-state check
 * at each cell, row and column header, plus a select-all box. When the DataContext changes, rows
 * and headers are built by CreateData or restored from per-instance caches. Every click handler
 * updates cells, recomputes the row, column and select-all states, and then writes each group's
 * choices back into the model's Groups via SetOrialSoureContentidList.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using RalmeNix.CommonUIControl.ReleaseControl.ServiceClass;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.JsonModel.Topic;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;

namespace RalmeNix.CommonUIControl.ReleaseControl.ControlBase
{
    class AttachmentViewBase : System.Windows.Controls.UserControl
    {
        #region 依赖属性
        /// <summary>
        /// 活动属性
        /// </summary>
        public static readonly DependencyProperty CurrentHeadGroupsProperty =
            DependencyProperty.Register("CurrentHeadGroups", typeof(ObservableCollection<ReleaseGroup>), typeof(AttachmentViewBase)
                , new PropertyMetadata(null));

        /// <summary>
        /// 当前班级活动属性
        /// </summary>
        internal ObservableCollection<ReleaseGroup> CurrentHeadGroups
        {
            // Column headers, one ReleaseGroup per group; each IsSelected holds its column's
            // aggregate state: true, false, or null when mixed.
            get { return (ObservableCollection<ReleaseGroup>)GetValue(CurrentHeadGroupsProperty); }
            set { SetValue(CurrentHeadGroupsProperty, value); }
        }
        /// <summary>
        /// 当前资源属性
        /// </summary>
        public static readonly DependencyProperty CurrentAttachmentInfosProperty =
           DependencyProperty.Register("CurrentAttachmentInfos", typeof(ObservableCollection<AttachmentInfo>), typeof(AttachmentViewBase)
               , new PropertyMetadata(null));

        /// <summary>
        /// 当前班级资源属性
        /// </summary>
        internal ObservableCollection<AttachmentInfo> CurrentAttachmentInfos
        {
            // Grid rows, one AttachmentInfo per resource of the first group, each with one cell
            // per group in Groupfos.
            get { return (ObservableCollection<AttachmentInfo>)GetValue(CurrentAttachmentInfosProperty); }
            set { SetValue(CurrentAttachmentInfosProperty, value); }
        }
        /// <summary>
        /// 选择所用属性
        /// </summary>
        public static readonly DependencyProperty AllCheckedProperty =
           DependencyProperty.Register("AllChecked", typeof(bool?), typeof(AttachmentViewBase)
               , new PropertyMetadata(true));

        /// <summary>
        /// 选择所用
        /// </summary>
        public bool? AllChecked
        {
            get
            {
                // Select-all state; it defaults to true, and null means the headers are mixed.
                return (bool?)GetValue(AllCheckedProperty);
            }
            set { SetValue(AllCheckedProperty, value); }
        }

        /// <summary>
        /// 存储共享后的资源（缓存）
        /// </summary>
        private Dictionary<string, ObservableCollection<AttachmentInfo>> DicAttachment { get; set; }
        /// <summary>
        /// 存储课程后的资源（缓存）
        /// </summary>
        private Dictionary<string, ObservableCollection<ReleaseGroup>> DicHeadGroups { get; set; }
        #endregion
        #region 公共属性
        /// <summary>
        /// 班级资源组
        /// </summary>
        private ObservableCollection<ReleaseGroup> GroupInfos { get; set; }
        /// <summary>
        /// Builds rows and headers from the groups and returns false, leaving both properties
        /// untouched, when there is no first group or it has no resources; on success both
        /// properties are replaced and every header is synced with its column.
        /// </summary>
        private bool CreateData(ObservableCollection<ReleaseGroup> groupInfos)
        {
            // The null check comes first, so a null collection returns false before any indexing;
            // the first group's resource list alone decides which rows exist.
            if (!(groupInfos != null && groupInfos.Count >= 1 && groupInfos[0].Resources != null) || groupInfos[0].Resources.Count < 1)
                return false;
            CurrentAttachmentInfos = new ObservableCollection<AttachmentInfo>();
            //根据资源集合遍历附件信息
            var resources = groupInfos[0].Resources;
            for (int i = 0; i <= resources.Count - 1; i++)
            {
                var resource = resources[i];
                // Each row gets one cell per group, filled from the resource with the same
                // contentId in that group's own list.
                AttachmentInfo attachmentInfo = new AttachmentInfo()
                {
                    Resource = resource,
                    Groupfos = GetGroupInfo(resource.contentId, groupInfos)
                };
                // Row state stays null unless its cells agree: cells true, false, true give null,
                // while three true cells give true.
                attachmentInfo.IsSelected = null;
                if (attachmentInfo.Groupfos.All(g => g.IsSelected == true))
                {
                    attachmentInfo.IsSelected = true;
                }
                else if (attachmentInfo.Groupfos.All(g => g.IsSelected == false))
                {
                    attachmentInfo.IsSelected = false;
                }
                CurrentAttachmentInfos.Add(attachmentInfo);
            }
            // Headers are set only after all rows exist, because ColumAllCheckEvent below reads
            // CurrentHeadGroups and CurrentAttachmentInfos to aggregate each column.
            CurrentHeadGroups = groupInfos.Copy().ToObservableCollection();
            foreach (ReleaseGroup headGroup in CurrentHeadGroups)
            {
                ColumAllCheckEvent(headGroup.groupId, CurrentAttachmentInfos);
            }
            return true;
        }
        /// <summary>
        /// 返回对应资源在各个班级中存在的状态信息集合
        /// </summary>
        /// <param name="contentId">资源id</param>
        /// <param name="groupInfos">班级资源集合</param>
        /// <returns>返回对应资源在各个班级中存在的状态信息集合</returns>
        private ObservableCollection<GroupInfoBase> GetGroupInfo(string contentId, ObservableCollection<ReleaseGroup> groupInfos)
        {
            // Cells are added in the groups' order, so a row's Groupfos lines up with the headers.
            ObservableCollection<GroupInfoBase> groupInfoBases = new ObservableCollection<GroupInfoBase>();
            foreach (ReleaseGroup releaseGroup in groupInfos)
            {
                GroupInfoBase groupInfoBase = new GroupInfoBase()
                {
                    groupName = releaseGroup.groupName,
                    groupId = releaseGroup.groupId
                };
                // A group without a resource list, or without this contentId, leaves the cell's
                // IsSelected as the new GroupInfoBase has it; when several resources match, the
                // last one's IsChecked wins.
                if (releaseGroup.Resources != null)
                    foreach (var re in releaseGroup.Resources.Where(re => re.contentId == contentId))
                    {
                        groupInfoBase.IsSelected = re.IsChecked;
                    }
                groupInfoBases.Add(groupInfoBase);
            }
            return groupInfoBases;
        }
        #endregion
        /// <summary>
        /// Caches belong to this control instance and are keyed by model.Id + model.ClassId, so
        /// returning to the same release and class restores the same collections, with their edited
        /// selections, instead of rebuilding them.
        /// </summary>
        public AttachmentViewBase()
        {
            DicAttachment = new Dictionary<string, ObservableCollection<AttachmentInfo>>();
            DicHeadGroups = new Dictionary<string, ObservableCollection<ReleaseGroup>>();
            // Unloading empties both caches, so the next DataContext change after a reload
            // rebuilds from the model.
            Unloaded += new RoutedEventHandler(AttachmentView_Unloaded);
            DataContextChanged += new DependencyPropertyChangedEventHandler(AttachmentView_DataContextChanged);
        }
        void AttachmentView_Unloaded(object sender, RoutedEventArgs e)
        {
            DicAttachment.Clear();
            DicHeadGroups.Clear();
        }
        /// <summary>
        /// Runs each time the DataContext changes; a context that is not a ReleaseCondition is
        /// ignored and the current grid stays.
        /// </summary>
        void AttachmentView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //数据准备完毕
            var releaseCondition = DataContext as ReleaseCondition;
            if (releaseCondition == null)
                return;
            var model = releaseCondition;
            // GroupInfos keeps the model's own Groups collection, which SetOrialSoureContentidList
            // later rewrites.
            GroupInfos = model.Groups;
            // The key is a plain string join, e.g. Id "12" and ClassId "3" give "123"; both caches
            // must hold it for the cached grid to be reused.
            if (DicAttachment.ContainsKey(model.Id + model.ClassId)
                && DicHeadGroups.ContainsKey(model.Id + model.ClassId))
            {
                //如果发现以上两个项都已经缓存,则从缓存中读取
                CurrentAttachmentInfos = DicAttachment[model.Id + model.ClassId];
                CurrentHeadGroups = DicHeadGroups[model.Id + model.ClassId];
            }
            else
            {
                //缓存没有则进行加载获取
                bool result = CreateData(model.Groups);
                // Only a successful build is cached, so a release with no resources is rebuilt on
                // every context change.
                if (result == true)
                {
                    DicAttachment.Add(model.Id + model.ClassId, CurrentAttachmentInfos);
                    DicHeadGroups.Add(model.Id + model.ClassId, CurrentHeadGroups);
                }
                else
                {
                    // On failure the grid is emptied and GroupInfos is detached from the model,
                    // and the method returns before the select-all state is recomputed.
                    CurrentAttachmentInfos = new ObservableCollection<AttachmentInfo>();
                    CurrentHeadGroups = new ObservableCollection<ReleaseGroup>();
                    GroupInfos = new ObservableCollection<ReleaseGroup>();
                    return;
                }
            }
            // Writes the current grid state back into the model's groups, so a restored or new
            // grid and the model agree.
            if (CurrentAttachmentInfos != null && CurrentHeadGroups != null)
            {
                //设置初始化值
                SetOrialSoureContentidList();
            }
            // Select-all is recomputed from the headers, which CreateData synced or the cache
            // kept.
            AllSelectBtnStatusCheck();
        }
        #region 全选与反选
        /// <summary>
        /// Select-all click: reads AllChecked, treating null as false, and pushes that value
        /// directly into every row, cell and header; no aggregation is needed because all states
        /// become equal.
        /// </summary>
        protected virtual void FileAllBtn_OnClick(object sender, RoutedEventArgs e)
        {
            if (!AllChecked.HasValue)
                AllChecked = false;
            if (AllChecked == false)
            {
                foreach (AttachmentInfo attachmentInfo in CurrentAttachmentInfos)
                {
                    attachmentInfo.IsSelected = false;
                    foreach (var groupInfoBase in attachmentInfo.Groupfos)
                    {
                        groupInfoBase.IsSelected = false;
                    }
                }
                foreach (ReleaseGroup releaseGroup in CurrentHeadGroups)
                {
                    releaseGroup.IsSelected = false;
                }
            }
            else
            {
                foreach (AttachmentInfo attachmentInfo in CurrentAttachmentInfos)
                {
                    attachmentInfo.IsSelected = true;
                    foreach (var groupInfoBase in attachmentInfo.Groupfos)
                    {
                        groupInfoBase.IsSelected = true;
                    }
                }
                foreach (ReleaseGroup releaseGroup in CurrentHeadGroups)
                {
                    releaseGroup.IsSelected = true;
                }
            }
            // Write-back must follow the state change, since GetGroupAttInfo reads the cells.
            SetOrialSoureContentidList();
        }
        /// <summary>
        /// 每行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void SelectLineCb_OnChecked(object sender, RoutedEventArgs e)
        {
            var cb = sender as System.Windows.Controls.CheckBox;
            if (cb == null)
                return;
            // Row click: the check box's Tag must be that row's Groupfos; its checked state is
            // copied into each cell, with an indeterminate state first forced to false.
            if (cb.Tag is ObservableCollection<GroupInfoBase>)
            {
                ObservableCollection<GroupInfoBase> groupInfoBases = (ObservableCollection<GroupInfoBase>)cb.Tag;
                if (!cb.IsChecked.HasValue)
                    cb.IsChecked = false;
                if (cb.IsChecked == true)
                {
                    foreach (var item in groupInfoBases)
                    {
                        item.IsSelected = true;
                    }
                }
                else
                {
                    foreach (var item in groupInfoBases)
                    {
                        item.IsSelected = false;
                    }
                }
                // Changing a whole row can change every column, so each header is recomputed.
                foreach (ReleaseGroup headGroup in CurrentHeadGroups)
                {
                    ColumAllCheckEvent(headGroup.groupId, CurrentAttachmentInfos);
                }
            }
            // These run even when the Tag is not a cell collection, re-syncing select-all and the
            // model with the current cells.
            AllSelectBtnStatusCheck();
            SetOrialSoureContentidList();
        }
        /// <summary>
        /// 动态加载的列
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void BottomLb_OnItemClick(object sender, RoutedEventArgs e)
        {
            // Header click: the Tag must be a ReleaseGroup, and every cell with its groupId across
            // all rows takes the header's checked state, an indeterminate one forced to false.
            var ctl = sender as System.Windows.Controls.CheckBox;
            if (ctl == null)
                return;
            ReleaseGroup headgroup = ctl.Tag as ReleaseGroup;
            if (headgroup == null)
                return;
            string id = headgroup.groupId;
            if (!ctl.IsChecked.HasValue)
                ctl.IsChecked = false;
            if (ctl.IsChecked == true)
            {
                foreach (var item in CurrentAttachmentInfos)
                {
                    foreach (var groupInfo in item.Groupfos)
                    {
                        if (groupInfo.groupId == id)
                        {
                            groupInfo.IsSelected = true;
                        }
                    }
                }
            }
            else
            {
                foreach (var item in CurrentAttachmentInfos)
                {
                    foreach (var groupInfo in item.Groupfos)
                    {
                        if (groupInfo.groupId == id)
                        {
                            groupInfo.IsSelected = false;
                        }
                    }
                }
            }
            // A column change can alter every row, so each row's state is recomputed; e.g. a row
            // with cells false, false becomes null once the first column is set true.
            foreach (var vItem in CurrentAttachmentInfos)
            {
                RowAllCheckEvent(vItem);
            }
            AllSelectBtnStatusCheck();
            SetOrialSoureContentidList();


        }

        /// <summary>
        /// 动态列的单个选框的点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void CbItemControl_OnItemClick(object sender, RoutedEventArgs e)
        {
            // Single cell click: the handler does not set the cell, it reads the GroupInfoBase in
            // the check box's DataContext and re-aggregates only its row (Tag, skipped when
            // missing) and its column.
            var ctl = sender as System.Windows.Controls.CheckBox;
            if (ctl == null)
                return;
            var group = ctl.DataContext as GroupInfoBase;
            if (group == null)
                return;
            var attachmentInfo = ctl.Tag as AttachmentInfo;
            if (attachmentInfo != null) RowAllCheckEvent(attachmentInfo);
            ColumAllCheckEvent(group.groupId, CurrentAttachmentInfos);
            AllSelectBtnStatusCheck();
            SetOrialSoureContentidList();

        }
        #endregion
        /// <summary>
        /// 所有行选择所用的状态进行判断
        /// </summary>
        /// <param name="attachment"></param>
        private void RowAllCheckEvent(AttachmentInfo attachment)
        {
            if (attachment == null)
                return;
            // Row aggregate: all cells true gives true, all false gives false, otherwise null; a
            // row with no cells counts as true, since All is true on an empty sequence.
            if (attachment.Groupfos.All(item => item.IsSelected == true))
            {
                attachment.IsSelected = true;
            }
            else
            {
                if (attachment.Groupfos.All(item => item.IsSelected == false))
                {
                    attachment.IsSelected = false;
                }
                else
                {
                    attachment.IsSelected = null;
                }
            }
        }
        /// <summary>
        /// 列选择所有状态判断
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="attachmentInfos"></param>
        private void ColumAllCheckEvent(string groupId, ObservableCollection<AttachmentInfo> attachmentInfos)
        {
            // Collects this groupId's cell from every row, so the column for a group over three
            // rows yields three cells.
            List<GroupInfoBase> gfs = attachmentInfos.SelectMany(att => att.Groupfos, (att, group) => new { att, group })
                .Where(a => a.group.groupId == groupId).Select(a => a.group)
                .ToList();

            ReleaseGroup headGroup = CurrentHeadGroups.FirstOrDefault(item => item.groupId == groupId);
            // No matching cell, or no header with this id, leaves the header unchanged.
            if (gfs.Count < 1 || headGroup == null)
                return;
            // Same tri-state rule as rows: cells true, true, false make the header null.
            if (gfs.All(item => item.IsSelected == true))
            {
                headGroup.IsSelected = true;
            }
            else
            {
                if (gfs.All(item => item.IsSelected == false))
                {
                    headGroup.IsSelected = false;
                }
                else
                {
                    headGroup.IsSelected = null;
                }
            }

        }
        /// <summary>
        /// 全选按钮状态
        /// </summary>
        private void AllSelectBtnStatusCheck()
        {
            // Select-all follows the headers: all true gives true, all false gives false,
            // otherwise null; a null header collection gives null and an empty one gives true.
            if (CurrentHeadGroups != null && CurrentHeadGroups.All(item => item.IsSelected == true))
            {
                AllChecked = true;
            }
            else
            {
                if (CurrentHeadGroups != null && CurrentHeadGroups.All(item => item.IsSelected == false))
                {
                    AllChecked = false;
                }
                else
                {
                    AllChecked = null;
                }
            }
        }
        /// <summary>
        /// 复制附件状态
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, List<TopicResource>> GetGroupAttInfo()
        {
            // Groups the grid by column: for each groupId, a list with one new TopicResource per
            // row, in row order, carrying only contentId, contentType and the checked flag.
            Dictionary<string, List<TopicResource>> dictionary = new Dictionary<string, List<TopicResource>>();
            foreach (var attachmentInfo in CurrentAttachmentInfos)
            {
                foreach (var groupInfoBase in attachmentInfo.Groupfos)
                {
                    // A null cell becomes false, so the model receives only true or false.
                    var cr = new TopicResource() { contentId = attachmentInfo.Resource.contentId, contentType = attachmentInfo.Resource.contentType, IsChecked = groupInfoBase.IsSelected == true ? true : false };
                    TopicResource r = cr;
                    // The first cell of a group creates its list; later rows append to it.
                    if (dictionary.ContainsKey(groupInfoBase.groupId))
                    {
                        dictionary[groupInfoBase.groupId].Add(r);
                    }
                    else
                    {
                        dictionary.Add(groupInfoBase.groupId, new List<TopicResource>());
                        dictionary[groupInfoBase.groupId].Add(r);
                    }
                }
            }
            return dictionary;
        }
        /// <summary>
        /// 根据复制状态对初始数据设置 
        /// </summary>
        private void SetOrialSoureContentidList()
        {
            // Replaces each model group's Resources with its rebuilt list; a group with no cells
            // in the grid gets null.
            var valueList = GetGroupAttInfo();
            foreach (var t in GroupInfos)
            {
                t.Resources = valueList.ContainsKey(t.groupId) ? valueList[t.groupId] : null;
            }
        }

    }
}
