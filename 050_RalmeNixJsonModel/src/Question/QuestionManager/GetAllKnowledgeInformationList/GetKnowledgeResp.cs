/*
 * Models the reply to getAllKnowledgeInformationList: a total count, an update time, the server
 * result and an array of knowledge nodes. Nodes form a tree through knowledgeid and
 * parentknowledgeid. Each node is a ModelBase carrying two screen-only flags that are stored by
 * name through GetValue and SetValue and excluded from JSON.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.Question.QuestionManager.GetAllKnowledgeInformationList
{
    /// <summary>
    /// 获
    ///         取所有知识点信息列表(getAllKnowledgeInformationList)接口的响应。
    /// </summary>
    [Portal(ProtalName = "getAllKnowledgeInformationList", Module = ModuleEnum.Default, IsNeedCache = true,CacheType = CacheType.ServerCache)]
    public class GetKnowledgeResp : IRespBase
    {
        /// <summary>
        /// 知识点总数
        /// </summary>
        public int totalnum { get; set; }

        /// <summary>
        /// 知识点列表
        /// </summary>
        public KnowledgeInformationList[] knowledgelist { get; set; }

        /// <summary>
        /// 返回服务器响应信息
        /// </summary>
        public ServerResult serverResult { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public string updatetime { get; set; }
    }

    /// <summary>
    /// One knowledge node. isleaf is a string, so callers compare text such as "0" or "1" instead
    /// of testing a bool.
    /// </summary>
    public class KnowledgeInformationList : ModelBase
    {
        /// <summary>
        /// 知识点编号
        /// </summary>
        public string knowledgeid { get; set; }

        /// <summary>
        /// 父亲知识点编号
        /// </summary>
        public string parentknowledgeid { get; set; }
      
        /// <summary>
        /// 知识点名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 学科编号
        /// </summary>
        public string subjectid { get; set; }

        /// <summary>
        /// 是否页节点(0：否；1：是)
        /// </summary>
        public string isleaf { get; set; }

        /// <summary>
        /// 是否选中(非用于服务器的序列化或反序列化；如为勾选回显所选知识点使用到的属性)
        /// </summary>
        [JsonIgnore]
        public bool? IsSelectedForAsncyTree
        {
            // The key string must match the property name for the value to be read back. The type
            // is a nullable bool, so null is a third state, distinct from false.
            get { return GetValue<bool?>("IsSelectedForAsncyTree"); }
            set { SetValue("IsSelectedForAsncyTree", value); }
        }
        /// <summary>
        /// 试卷的时候过滤知识点显示的属性
        /// </summary>
        [JsonIgnore]
        public bool HasNoneQuestion
        {
            // Stored under its own key. It is excluded from JSON, so every deserialized node
            // starts with this unset.
            get { return GetValue<bool>("HasNoneQuestion"); }
            set { SetValue("HasNoneQuestion", value); }
        }
    }
}
