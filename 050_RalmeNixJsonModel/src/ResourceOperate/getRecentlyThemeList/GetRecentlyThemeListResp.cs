using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.ResourceOperate.getThemeList;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.ResourceOperate.getRecentlyThemeList
{
    /// <summary>
    /// 按资源类型及学段最近圈定查询主题列表响应类
    /// </summary>
    [Portal(ProtalName = "getRecentlyThemeList")]
    public class GetRecentlyThemeListResp : IRespBase
    {
        /// <summary>
        ///主题信息列表
        /// </summary>
        public List<Theme> themeInformationList { get; set; }
        /// <summary>
        /// 服务器返回结果
        /// </summary>
        public ServerResult serverResult { get; set; }
    }

   
}
