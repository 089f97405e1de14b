using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.ResourceOperate.getPreparationResource
{
    /// <summary>
    /// 查询备课模块下的资源
    /// </summary>
    [Portal(ProtalName = "getPreResource",Module=RalmeNix.JsonModel.Enum.ModuleEnum.ResourceCenter)]
    public class GetPreResourceReq:IReqBase
    {
        /// <summary>
        /// 资源类型
        /// </summary>
        public List<string> resourceTypeList { get; set; }
        
        /// <summary>
        /// 精品条件
        /// </summary>
        public string isRecommend { get; set; }
        
        /// <summary>
        /// 栏目ID
        /// </summary>
        public string chapterId { get; set; }
        
        /// <summary>
        /// 条件列表
        /// </summary>
        public List<SearchCondition> searchConditionList { get; set; }
        
        /// <summary>
        /// 排序规则
        /// </summary>
        public List<OrderMethod> orderMethodList { get; set; }
        
        /// <summary>
        /// 【分页信息】
        /// </summary>
        public Pagination pagination { get; set; }
    }
}
