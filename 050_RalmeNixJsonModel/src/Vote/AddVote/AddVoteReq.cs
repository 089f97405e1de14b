using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Vote.AddVote
{
    /// <summary>
    /// 添加投票（互动题）请求；投票内容在 vote 中缓存为资源
    /// </summary>
    [Portal(ProtalName = "addVote", IsNeedCache = true, CacheType = CacheType.ResourceCache, OperateType = ResourceOperateType.Add, ResoureType = InterfaceResoureType.Vote, CachePropertyName = "vote")]
    public class AddVoteReq : IReqBase
    {
        /// <summary>
        /// 投票
        /// </summary>
        public VoteModel vote { get; set; }
        /// <summary>
        /// 教材ID
        /// </summary>
        public string bookId { get; set; }
        /// <summary>
        /// 目录ID
        /// </summary>
        public string catalogId { get; set; }
        /// <summary>
        /// 课件（备课记录）ID
        /// </summary>
        public string coursewareId { get; set; }
        /// <summary>
        /// 课时ID，没有时为 null
        /// </summary>
        public string courseHourId { get; set; }
    }
}
