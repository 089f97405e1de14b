using System.Collections.Generic;
using AddinService.Model.Knowledge;

namespace AddinService.Interface.BusinessCommon
{
    /// <summary>
    /// 知识库服务
    /// </summary>
    public interface IKnowledgeService
    {
        /// <summary>
        /// 更新
        /// </summary>
        void Update();
        /// <summary>
        /// 获取知识是库绝对路径
        /// </summary>
        /// <returns>知识库绝对路径</returns>
        string GetKnowledgePath();
        /// <summary>
        /// 得到知识点
        /// </summary>
        /// <param name="parentId">父知识点</param>
        /// <param name="subjectId">学科Id</param>
        /// <returns>知识点信息列表</returns>
        List<KnowledgeDBInfo> GetKnowledgeInfos(string parentId, string subjectId);
    }
}
