/*
 * Response for getPictureLikeClick: the like total as a string, the list of users who liked the
 * picture, and the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.WorksLibrary.Evaluate
{
    [Portal(ProtalName = "getPictureLikeClick", IsNeedCache = true, CacheType = CacheType.SearchList)]
    public class getPictureLikeClickResp : IRespBase
    {
        public string totalLikeClick { get; set; }

        public List<creatorInfo> _LikeClickCreatorList;

        /// <summary>
        /// 返回的数据集
        /// </summary>
        public List<creatorInfo> LikeClickCreatorList
        {
            // A missing or null list is replaced on first read by a stored empty list, so callers
            // can loop without a check.
            get { return _LikeClickCreatorList ?? (_LikeClickCreatorList = new List<creatorInfo>()); }
            set { _LikeClickCreatorList = value; }
        }

        public ServerResult serverResult { get; set; }
    }

    /// <summary>
    /// One user who liked the picture, given by user id and name, plus a commentId field.
    /// </summary>
    public class creatorInfo
    {
        public string commentId { get; set; }

        public string userId { get; set; }

        public string userName { get; set; }
    }
}
