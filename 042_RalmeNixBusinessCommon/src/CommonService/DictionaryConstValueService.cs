/*
 * Serves subject, section, dictionary and course type data fetched from the business layer,
 * caching each set in one shared instance. Each getter fetches its data on first use and reuses
 * the cached array or list afterwards. InitDictionaryConst reloads all three sets at once and
 * replaces anything already cached. GetSubjectTypeById maps a subject id to the SubjectType enum
 * using only its last two characters.
 */
using System.Collections.Generic;
using AddinService.Enum;
using AddinService.Enum.Business;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.Context;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.JsonModel.Dimension.GetCourseTypeList;
using RalmeNix.JsonModel.Dimension.GetSubjectList;
using RalmeNix.JsonModel.Other.GetDictItemList;

namespace RalmeNix.BusinessCommon.CommonService
{
    /// <summary>
    /// 字典数据
    /// </summary>
    internal class DictionaryConstValueService : IDictionaryConstValueService
    {
        private static DictionaryConstValueService _instance;

        internal static DictionaryConstValueService GetInstance()
        {
            // The instance is created on the first call and reused by every later one.
            return _instance ?? (_instance = new DictionaryConstValueService());
        }

        private DictionaryConstValueService()
        {
        }

        private Section[] _allSectionSubject;
        /// <summary>
        /// 获取所有学科和学段信息
        /// </summary>
        /// <returns></returns>
        public Section[] GetAllSectionSubject()
        {
            // If the business call returns null, nothing is cached and the next call fetches
            // again.
            return _allSectionSubject ?? (_allSectionSubject = new DimensionBiz().GetAllSectionSubject());
        }

        private DictInfo[] _allDictionary;
        /// <summary>
        /// 获取所有字典信息
        /// </summary>
        /// <returns></returns>
        public DictInfo[] GetAllDictionary()
        {
            return _allDictionary ?? (_allDictionary = new DictItemListBiz().GetAllDictionaryInfo());
        }

        private List<CourseTypeInfo> _allCourseTypeInfoList;
        public List<CourseTypeInfo> GetAllCourseTypeInfoList(IContext context = null)
        {
            return _allCourseTypeInfoList ?? (_allCourseTypeInfoList = new DimensionBiz().GetCourseTypeList());
        }

        #region 系统配置
        /// <summary>
        /// 初始化字典数据
        /// </summary>
        public void InitDictionaryConst(IContext context)
        {
            _allSectionSubject = new DimensionBiz().GetAllSectionSubject();
            _allDictionary = new DictItemListBiz().GetAllDictionaryInfo();
            _allCourseTypeInfoList = new DimensionBiz().GetCourseTypeList();

            // The return value is not kept by this class.
            new DimensionBiz().GetAllTypeLevelLabelInfo();
        }

        /// <summary>
        /// 根据学科Id获取学科枚举值
        /// </summary>
        /// <param name="subjectId"></param>
        /// <returns></returns>
        public SubjectType GetSubjectTypeById(string subjectId)
        {
            if (string.IsNullOrEmpty(subjectId))
            {
                return SubjectType.Onther;
            }
            if (subjectId.Length < 2)
            {
                return SubjectType.Onther;
            }
            switch (subjectId.Substring(subjectId.Length - 2, 2))
            {
                case "01":
                    return SubjectType.Chinese;
                   
                case "02":
                    return SubjectType.Mathematics;
                   
                case "03":
                    return SubjectType.English;
                   
                case "04":
                    return SubjectType.Physical;
                   
                case "05":
                    return SubjectType.Chemical;
                   
                case "08":
                    return SubjectType.Geographic;
                   
                case "09":
                    return SubjectType.History;
                   
                case "10":
                    return SubjectType.Biological;
                   
                case "12":
                    return SubjectType.xinxi;
                   
                case "13":
                    return SubjectType.IdeologyAndPolitics;
                   
                default:
                    return SubjectType.Onther;
                  
            }
        }
        #endregion
    }
}
