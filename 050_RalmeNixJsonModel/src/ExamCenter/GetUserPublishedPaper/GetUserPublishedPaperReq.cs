using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
#region

#endregion

namespace RalmeNix.JsonModel.ExamCenter.GetUserPublishedPaper
{    [Portal(ProtalName = "getUserPublishedPaper", IsNeedCache = true, CacheType = CacheType.ResourceCache,
        OperateType = ResourceOperateType.Query, ResoureType = InterfaceResoureType.Resource)]
    public class GetUserPublishedPaperReq : IReqBase
    {
        #region 公共属性

        /// <summary>
        ///     考试名称 为空时查询所有
        /// </summary>
        public string examName { get; set; }

        /// <summary>
        ///     查询时的条件约束
        /// </summary>
        public List<OrderMethod> orderMethodList { get; set; }

        /// <summary>
        ///     分页要求
        /// </summary>
        public Pagination pagination { get; set; }

        #endregion
    }}
