/*
 * Defines the request and response bodies for getUserIntegralWeekRank, and both share that portal
 * name. The request sends one student id. The response wraps a ServerResult and a
 * UserIntegralWeekRank that holds this week's and last week's points and rank.
 */
namespace RalmeNix.JsonModel.MembershipPoint.getUserIntegralWeekRank
{
    #region 请求
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;

    [Portal(ProtalName = "getUserIntegralWeekRank")]
    public class GetUserIntegralWeekRankReq : IReqBase
    {
        /// <summary>
        ///     学生ID
        /// </summary>
        public string userId { get; set; }
    }
    #endregion

    #region 响应

    [Portal(ProtalName = "getUserIntegralWeekRank")]
    public class GetUserIntegralWeekRankResp : IRespBase
    {
        public ServerResult serverResult { get; set; }

        public UserIntegralWeekRank userIntegralWeekRank { get; set; }
    }
    #endregion

    #region
    /// <summary>
    /// This is a plain data holder, not a ModelBase, so setting its properties raises no change
    /// notifications. Every value stays a string, including the points and the rankChange code, and
    /// the caller must parse them.
    /// </summary>
    public class UserIntegralWeekRank
    {
        /// <summary>
        ///     本周积分
        /// </summary>
        public string curWeekIntegral { get; set; }
        /// <summary>
        ///     本周段位
        /// </summary>
        public string curWeekRank { get; set; }
        /// <summary>
        ///     上周积分
        /// </summary>
        public string lastWeekIntegral { get; set; }
        /// <summary>
        ///     上周排名
        /// </summary>
        public string lastWeekRank { get; set; }
        /// <summary>
        ///     学校ID
        /// </summary>
        public string orgId { get; set; }
        /// <summary>
        ///     0:升级 1:降级 2:平级
        /// </summary>
        public string rankChange { get; set; }
        /// <summary>
        ///     学生ID
        /// </summary>
        public string userId { get; set; }
    }
    #endregion



}
