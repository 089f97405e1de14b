namespace RalmeNix.JsonModel.Topic.ModifyClassTeam
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Public.Enum;

    /// <summary>
    /// 修改互动交流组队请求
    /// </summary>
    [Portal(ProtalName = "modifyClassTeam")]
    public class ModifyClassTeamReq : IReqBase
    {
        /// <summary>
        /// 互动交流历史记录标识
        /// </summary>
        public string historyRecordId { set; get; }

        /// <summary>
        /// 老师Id
        /// </summary>
        public string teacherId { set; get; }

        /// <summary>
        /// 班级Id
        /// </summary>
        public string classId { set; get; }

        /// <summary>
        /// 当前间状态
        /// 进行中：inprocess
        /// 暂停：suspendInprocess
        /// 完成：complete
        /// </summary>
        public string status { set; get; }

        /// <summary>
        /// 活动记录名称
        /// </summary>
        public string recordName { set; get; }
    }
}
