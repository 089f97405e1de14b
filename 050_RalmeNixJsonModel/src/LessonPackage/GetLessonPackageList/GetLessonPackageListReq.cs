using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.LessonPackage.GetLessonPackageList
{
    /// <summary>
    /// 获取备授课包资源列表请求包
    /// </summary>
    [Portal(ProtalName = "getLessonPackageList")]
    public class GetLessonPackageListReq : IReqBase
    {
        /// <summary>
        /// 教材id
        /// </summary>
        public string bookId { get; set; }
        /// <summary>
        /// 教材章节id
        /// </summary>
        public string catalogId { get; set; }
        /// <summary>
        /// 是否历史备课包
        /// </summary>
        public string isHistory { get; set; }
        /// <summary>
        /// 是否默认
        /// </summary>
        public string isQueryDefault { get; set; }
        /// <summary>
        /// 备课包id
        /// </summary>
        public string lessonPackageId { get; set; }

        /// <summary>
        /// 要引用的备授课包
        /// 可选参数
        /// </summary>
        public string appointLessonPackageId { get; set; }

        /// <summary>
        /// 翻页信息
        /// </summary>
        public Pagination pagination { get; set; }
		 /// <summary>
        /// 检索条件
        /// </summary>
        public List<SearchCondition> searchConditionList { get; set; }
		/// <summary>
        /// 排序信息
        /// </summary>
        public List<OrderMethod> orderMethodList { get; set; }

        /// <summary>
        /// 资源共享范围（3：公共资源，5：推广资源）
        /// 资源目录需要
        /// </summary>
        public string shareing { get; set; }

        /// <summary>
        /// 目录名称
        /// </summary>
        public string title { get; set; }

    }
}
