using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.System
{
    /// <summary>
    /// 变更主题信息请求类
    /// </summary>
    [Portal(ProtalName = "changeThemeInfo", IsNeedCache = true, SyncType = SyncType.Update, OperateType = ResourceOperateType.Add, CacheType = CacheType.UserCache)]
    public class ChangeThemeInfoReq : IReqBase
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string userId { get; set; }

        /// <summary>
        /// 主题ID
        /// </summary>
        public string themeId { get; set; }
    }
}
