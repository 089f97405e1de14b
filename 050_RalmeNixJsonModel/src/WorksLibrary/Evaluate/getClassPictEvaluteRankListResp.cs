/*
 * Response for getClassPictEvaluteRankList: a page of ranked pictures, the server result and the
 * total record count as an int. Each RankingItemInfo keeps its counts and rank as the strings
 * received. The list getter never returns null: if no list was set, or null was assigned, the
 * first read creates and stores an empty list.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.WorksLibrary.Evaluate
{
    [Portal(ProtalName = "getClassPictEvaluteRankList", IsNeedCache = true, CacheType = CacheType.SearchList)]
    public class getClassPictEvaluteRankListResp : IRespBase
    {
        private List<RankingItemInfo> _pictRankList;

        /// <summary>
        /// 返回给客户端的数据集
        /// </summary>
        public List<RankingItemInfo> pictRankList
        {
            // When the field is null, the getter stores a new empty list and returns it, so
            // callers can iterate without a null check.
            get { return _pictRankList ?? (_pictRankList = new List<RankingItemInfo>()); }
            set { _pictRankList = value; }
        }

        public ServerResult serverResult { get; set; }

        /// <summary>
        /// 返回总数量
        /// </summary>
        public int totalRecord { get; set; }
    }

    public class RankingItemInfo
    {
        /// <summary>
        /// 按排名顺序显示图片的ID
        /// </summary>
        public string picId { get; set; }

        /// <summary>
        /// 图片名字
        /// </summary>
        public string pictName { get; set; }

        /// <summary>
        /// 该资料的创建者ID
        /// </summary>
        public string creatorId { get; set; }

        /// <summary>
        /// Holds the name exactly as set; any suffix is added only when the property is read.
        /// </summary>
        private string _createName;

        /// <summary>
        /// 该资料的创建者姓名
        /// </summary>
        public string creatorName
        {
            // Appends 家长 only when creatorType equals "3". For example, name "N" with type "3"
            // reads as "N家长", and a null name with type "3" reads as "家长". Every read adds the
            // suffix again, so if a read value is set back, the stored name gains the suffix a
            // second time.
            get { return creatorType != null && creatorType.Equals("3") ? _createName + "家长" : _createName; }
            set { _createName = value; }
        }

        /// <summary>
        /// 该资料的创建者类型
        /// </summary>
        public string creatorType { get; set; }

        /// <summary>
        /// 排名
        /// </summary>
        public string rankingNum { get; set; }

        /// <summary>
        /// 该图片的格式
        /// </summary>
        public string resourceType { get; set; }

        /// <summary>
        /// 总点赞数
        /// </summary>
        public string totalLikeClick { get; set; }

        /// <summary>
        /// 总评论数
        /// </summary>
        public string totalcomments { get; set; }
    }
}
