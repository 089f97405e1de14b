/*
 * Maps the getTopicGroupRankList reply, which arrives as groups that each hold ranked results. It
 * exposes those results as one flat observable list that hides the base class's rankInfoList. The
 * list is built on first read from groupInfoList, so it shows the groups present at that moment.
 * Assigning the property replaces the list and raises a change.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.JsonModel.TaskRecord;
using RalmeNix.LaunchMVVM.Model;
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Topic.GetTopicGroupRankList
{
    /// <summary>
    /// 获取话题分组排行
    /// </summary>
    [Portal(ProtalName = "getTopicGroupRankList")]
    public class GetTopicGroupRankListResp : GetRankListResp
    {
        /// <summary>
        /// 排行信息列表
        /// </summary>
        public List<GroupInfo> groupInfoList { get; set; }

        private ObservableCollection<RankResultItem> _rankInfoList;

        /// <summary>
        /// 答题结果集合
        /// </summary>
        public new ObservableCollection<RankResultItem> rankInfoList
        {
            get
            {
                // The list is built only once, so later changes to groupInfoList are not picked up
                // unless null is assigned first.
                if (_rankInfoList == null)
                {
                    _rankInfoList = new ObservableCollection<RankResultItem>();
                    if (CollectionUtils.IsNotEmpty(groupInfoList))
                    {
                        // Walks the groups in order and skips those with empty result lists. It
                        // keeps only the first item for each studentId, using object.Equals, so
                        // two null ids count as equal. For example, groups A{s1,s2} and B{s2,s3}
                        // give s1, s2 from A, then s3. The Any check scans the growing list, so
                        // the cost grows with the square of the item count.
                        foreach (var rankResultItem in from groupInfo in groupInfoList where !CollectionUtils.IsEmpty(groupInfo.rankResultList) from rankResultItem in groupInfo.rankResultList where !_rankInfoList.Any(o => Equals(o.studentId, rankResultItem.studentId)) select rankResultItem)
                        {
                            _rankInfoList.Add(rankResultItem);
                        }
                    }
                }
                return _rankInfoList;
            }
            set
            {
                _rankInfoList = value;
                this.RaisePropertyChanged(() => rankInfoList);
            }
        }
    }

    public class GroupInfo
    {
        /// <summary>
        /// 分组id
        /// </summary>
        public string groupId { get; set; }

        /// <summary>
        /// 分组名
        /// </summary>
        public string groupName { get; set; }

        /// <summary>
        /// 是否是部落排名
        /// </summary>
        public string isClassRank { get; set; }
        
        /// <summary>
        /// 答题结果
        /// </summary>
        public List<RankResultItem> rankResultList { get; set; }
    }
}
