namespace AddinService.Interface.BusinessCommon
{
    using AddinService.Interface.Context;
    using RalmeNix.JsonModel.Dimension.GetSubjectList;
    using RalmeNix.JsonModel.Other.GetDictItemList;
    using System;

    /// <summary>
    /// 字典常量值服务
    /// </summary>
    public interface IDictionaryConstValueService
    {
        /// <summary>
        /// 初始化备课字典
        /// </summary>
        /// <param name="context">上下文</param>
        void InitDictionaryConst(IContext context);

        /// <summary>
        /// 获取全部字典
        /// </summary>
        /// <returns>字典信息</returns>
        DictInfo[] GetAllDictionary();

        /// <summary>
        /// 获取全部学科
        /// </summary>
        /// <returns>学科信息数组</returns>
        Section[] GetAllSectionSubject();

        /// <summary>
        /// 获取类型通过学科ID
        /// </summary>
        /// <param name="subjectId">学科ID</param>
        /// <returns>学科类型</returns>
        AddinService.Enum.Business.SubjectType GetSubjectTypeById(string subjectId);
    }
}
