using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
namespace RalmeNix.JsonModel.Question.QuestionManager.GetTypeLevelLabelInfo
{
    /// <summary>
    /// 获取移动端所需要的类型标签列表
    /// </summary>
   [Portal(ProtalName = "getTypeLevelLabelInfo", Module = ModuleEnum.Default, IsFilterWhenPreviewTeach = false)]
    public class GetTypeLevelLabelInfoResp : IRespBase
    {
        /// <summary>
        /// 科目Id
        /// </summary>
        public string SubjectId { get; set; }

        /// <summary>
        /// 学段Id
        /// </summary>
        public string ParagraphId { get; set; }

        /// <summary>
        /// 题型和类型标签信息
        /// </summary>
        public List<TypeLevelInfo> TypeInfoList { get; set; }

        /// <summary>
        /// 服务器端返回的结果
        /// </summary>
        public ServerResult serverResult
        {
            // Carries the server status; the lists above are only meaningful when this reports
            // success.
            get;
            set;
        }
    }

    /// <summary>
    /// 类型级别标签信息
    /// </summary>
    public class TypeLevelLabelInfo
    {
        /// <summary>
        /// 类型标签名称
        /// </summary>
        public string TypeLevelLabelName { get; set; }
        /// <summary>
        /// 类型标签Id
        /// </summary>
        public string TypeLevelLabelId { get; set; }

        /// <summary>
        /// 类型标签键值对
        /// </summary>
        public string TypeKey { get; set; }
    }

    /// <summary>
    /// 题型和类型标签信息
    /// </summary>
    public class TypeLevelInfo
    {
        /// <summary>
        /// 题型和类型标签名称名称
        /// </summary>
        public string TypeLevelName { get; set; }

        /// <summary>
        /// 题型和类型标签ID
        /// </summary>
        public string TypeLevelId { get; set; }

        /// <summary>
        /// 类型级别标签列表
        /// </summary>
        public List<TypeLevelLabelInfo> TypeLevelLabelList { get; set; }
    }

   
}
