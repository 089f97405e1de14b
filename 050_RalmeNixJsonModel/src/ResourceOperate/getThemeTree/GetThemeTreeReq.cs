using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.ResourceOperate.getThemeTree
{
    /// <summary>
    /// 获取主题树
    /// </summary>
    [Portal(ProtalName = "getThemeTree", Module = ModuleEnum.ResourceCenter)]
    public class GetThemeTreeReq : IReqBase
    {      
        /// <summary>
        /// 父主题ID
        /// </summary>
        public string parentthemeid { get; set; }
        /// <summary>
        /// 主题分享范围
        /// </summary>
        public string shareRange { get; set; }
        /// <summary>
        /// 主题ID
        /// </summary>
        public string themeid { get; set; }
        /// <summary>
        /// 主题类型
        /// </summary>
        public string themetype { get; set; }
    }
}
