/*
 * Turns a ManagedCacheType into a SQL condition fragment that selects the matching cached
 * resources. Animation, AudioVideo, Image and Text are matched by file Extension against format
 * lists from ResourceHelper. PrepareLog, Paper, Question and Other are matched by SubContentType,
 * and PrepareLog also admits Resource items with certain document extensions.
 * CondtionOperatorUtils.GetInSql builds the IN clauses, and any other type yields an empty string.
 */
using RalmeNix.DBCommon.Resource;
using RalmeNix.DBCommon.Resource.Condition;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RalmeNix.DBCommon.CacheManager
{
    /// <summary>
    /// 托管资源的类型的判断依据工具类
    /// 为了照顾业务习惯把相近的资源类型名称的判断依据聚合到一起
    /// 更改了原有类型的判断依据
    /// </summary>
    public class ManagedCacheUtils{
        /// <summary>
        /// 获取管理缓存类型的 sql语句
        /// </summary>
        /// <param name="managedCacheType"></param>
        /// <returns></returns>
        public static string GetManagedCacheTypeInSql(ManagedCacheType managedCacheType){

            // The cases split the types into two matching schemes. A type added to the enum but
            // not listed here falls through to the empty string.
            switch (managedCacheType)
            {
                case ManagedCacheType.Animation:
                case ManagedCacheType.AudioVideo:
                case ManagedCacheType.Image:
                case ManagedCacheType.Text:
                    return GetFormatInSql(managedCacheType);
                case ManagedCacheType.PrepareLog:
                case ManagedCacheType.Paper:
                case ManagedCacheType.Question:
                case ManagedCacheType.Other:
                    return GetSubContentInSql(managedCacheType);
            }

            // Returns an empty string, not null, for any type outside the eight cases.
            return String.Empty;
        }


        /// <summary>
        /// 按文件格式的匹配方式
        /// </summary>
        /// <param name="managedCacheType"></param>
        /// <returns></returns>
        private static string GetFormatInSql(ManagedCacheType managedCacheType){

            List<string> formatList = GetFormat(managedCacheType);

            // Builds an IN condition on the Extension column from the format list.
            return CondtionOperatorUtils.GetInSql("Extension", formatList);

        }
        private static List<string> GetFormat(ManagedCacheType managedCacheType){

            switch (managedCacheType)
            {
                case ManagedCacheType.Animation:
                    return ResourceHelper.GetAnimationFormat();
                case ManagedCacheType.AudioVideo:
                    return ResourceHelper.GetAudioVideoFormat();
                case ManagedCacheType.Image:
                    return ResourceHelper.GetImageFormat();
                case ManagedCacheType.Text:
                    return ResourceHelper.GetTextFormat();
            }
            // Null for any non-format type, though GetManagedCacheTypeInSql only routes the four
            // format types here.
            return null;

        }

        /// <summary>
        /// 按文件子类型的匹配方式
        /// </summary>
        /// <param name="resourceType"></param>
        /// <returns></returns>
        private static string GetSubContentInSql(ManagedCacheType resourceType){

            List<string> subContentType = GetSubContentType(resourceType);
            string subContentSql = CondtionOperatorUtils.GetInSql("SubContentType", subContentType);

            // PrepareLog widens its IN clause with an OR branch for Resource items whose extension
            // is one of the listed document or archive formats.
            if (resourceType==ManagedCacheType.PrepareLog)
            {
             // The outer parentheses wrap the whole OR, so the fragment stays a single condition
             // when joined with AND, e.g. (<in clause> OR ( SubContentType = '<Resource>' AND
             // Extension in (...))).
             StringBuilder whereSqlBuilder = new StringBuilder("(");
             whereSqlBuilder.Append(subContentSql);
             whereSqlBuilder.Append(" OR ( SubContentType = '");
             whereSqlBuilder.Append( EnumUtils.EnumToString( SubContentTypeEnum.Resource));
             whereSqlBuilder.Append("' AND Extension in ('pdf','PDF','ppt','pptx','xls','xlsx','zip')))");
             return whereSqlBuilder.ToString();
            }

            return subContentSql;


        }
        private static List<string> GetSubContentType(ManagedCacheType managedCacheType)
        {
            switch (managedCacheType)
            {
                case ManagedCacheType.Paper:
                    return ResourceHelper.GetPaperSubContentType();
                case ManagedCacheType.PrepareLog:
                    return ResourceHelper.GetPrepareLogSubContentTypeCache();
                case ManagedCacheType.Question:
                    return GetQuestionSubContentType();
                case ManagedCacheType.Other:
                    return GetOtherSubContentType();              
            }
            // Null for the format types, which GetManagedCacheTypeInSql never routes here.
            return null;
        }
        private static List<string> GetOtherSubContentType()
        {
            // Other covers five sub content types: PPT, Media, H5Lesson, ClassRoomActive and
            // ChapterExam.
            return new List<string> { EnumUtils.EnumToString(SubContentTypeEnum.PPT) 
                ,EnumUtils.EnumToString(SubContentTypeEnum.Media)
                ,  EnumUtils.EnumToString(SubContentTypeEnum.H5Lesson)
                ,  EnumUtils.EnumToString(SubContentTypeEnum.ClassRoomActive)
                ,  EnumUtils.EnumToString(SubContentTypeEnum.ChapterExam)

            };
        }
        private static List<string> GetQuestionSubContentType()
        {
            // Question matches only its own single sub content type.
            return new List<string> { EnumUtils.EnumToString(SubContentTypeEnum.Question)
                
            };
        }

       

    }
}
