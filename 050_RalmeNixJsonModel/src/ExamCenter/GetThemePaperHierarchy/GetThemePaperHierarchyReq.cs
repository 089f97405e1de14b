using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
#region

#endregion

namespace RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy
{    [Portal(ProtalName = "getThemePaperHierarchy")]
    public class GetThemePaperHierarchyReq : IReqBase
    {
        #region 公共属性

        /// <summary>
        /// No comment states what values scene may take; it is sent as given.
        /// </summary>
        public string scene { get; set; }
        /// <summary>
        ///     学段
        /// </summary>
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once InconsistentNaming
        public List<string> schoolSectionList { get; set; }

        /// <summary>
        ///     学科列表
        /// </summary>
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once InconsistentNaming
        public List<string> subjectIdList { get; set; }

        /// <summary>
        ///     年级列表
        /// </summary>
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once InconsistentNaming
        public List<string> gradeIdList { get; set; }

        /// <summary>
        ///     学期列表
        /// </summary>
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once InconsistentNaming
        public List<string> termIdList { get; set; }

        /// <summary>
        ///     查询绑定教材模块时查询出绑定教材的ID
        /// </summary>
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once InconsistentNaming
        public string searchThemeName { get; set; }

        /// <summary>
        ///     主题Id
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public string themeId { get; set; }

        /// <summary>
        ///     是否查询试卷（搜索条件） 过滤试卷传true 不过滤不传任何值
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public bool isQueryPaper { get; set; }

        /// <summary>
        ///     要查询的主题树的结构排序方式
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public OrderMethod orderMethodList { get; set; }

        /// <summary>
        ///     分页信息
        /// </summary>
        public Pagination pagination { get; set; }

        /// <summary>
        ///     检索条件
        /// </summary>
        public List<SearchCondition> searchConditionList { get; set; }

        /// <summary>
        /// 主题关联教材：shareRange=4
        /// </summary>
        public string shareRange { get; set; }
        #endregion
    }}
