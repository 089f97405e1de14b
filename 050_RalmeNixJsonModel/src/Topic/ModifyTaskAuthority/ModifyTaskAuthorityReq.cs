namespace RalmeNix.JsonModel.Topic.ModifyTaskAuthority
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Public.Enum;

    /// <summary>
    /// 修改授权请求
    /// </summary>
    [Portal(ProtalName = "modifyTaskAuthority")]
    public class ModifyTaskAuthorityReq : IReqBase
    {
        /// <summary>
        /// 发布课题Id
        /// </summary>
        public string publishId { set; get; }

        /// <summary>
        /// 班级标识
        /// </summary>
        public string classId { set; get; }

        /// <summary>
        /// 类型 1允许互评,2允许小组讨论,,3允许小组成果
        /// </summary>
        public string type { set; get; }

        /// <summary>
        /// 是否允许 1允许,0不允许
        /// </summary>
        public string isAllow { set; get; }
    }
}
