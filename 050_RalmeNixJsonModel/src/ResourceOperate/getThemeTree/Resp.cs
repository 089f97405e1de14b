/*
 * Response for getThemeTree returning tree nodes that link to their parents by pId, with bool
 * flags for expansion, parent status and whether a node is a book.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.ResourceOperate.getThemeTree
{
    [Portal(ProtalName = "getThemeTree", Module = ModuleEnum.ResourceCenter)]
    public class GetThemeTreeResp : IRespBase
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public ServerResult serverResult
        {
            get;
            set;
        }

        /// <summary>
        /// Nodes arrive as a flat list; the hierarchy lies only in each node's pId pointing at
        /// another node's id. The list is null when absent.
        /// </summary>
        public List<Theme> themeList { get; set; }
    }

    #region 内部类

    /// <summary>
    /// Shares the name of getThemeList.Theme but has a different shape, so the namespace in scope
    /// decides which one a file gets.
    /// </summary>
    public class Theme
    {
        /// <summary>
        /// 主题ID
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 主题名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 主题父ID
        /// </summary>
        public string pId { get; set; }
        /// <summary>
        /// 是否展开
        /// </summary>
        public bool open { get; set; }
        /// <summary>
        /// 是否父树
        /// </summary>
        public bool isParent { get; set; }
        /// <summary>
        /// 是否是教材
        /// </summary>
        public bool isBook { get; set; }
    }
    #endregion
}
