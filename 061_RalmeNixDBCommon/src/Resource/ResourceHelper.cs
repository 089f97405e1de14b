/*
 * Builds SQL filter fragments that select cached resources by resource type, and maps database
 * rows into IResourceCache objects. The media types Animation, AudioVideo, Image and Text are
 * filtered by file extension through GetFormat. Paper, PrepareLog, GameExercises and Other are
 * filtered by sub-content type through GetSubContentType. Both paths feed
 * CondtionOperatorUtils.GetInSql to produce an IN clause. The format and subtype lists are built
 * anew on every call, so a caller changing a returned list does not affect later calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Interface;
using System.Data.Common;
using System.Globalization;

namespace RalmeNix.DBCommon.Resource
{
    /// <summary>
    /// Has no instance state; all members are static.
    /// </summary>
    internal class ResourceHelper
    {
        #region 转换方法

        /// <summary>
        /// 获取动画格式
        /// </summary>
        public static List<string> GetAnimationFormat()
        {
            // The entries are compared with whole Extension column values, not as suffixes, so
            // animation and zhtml are matched as complete values.
            return new List<string>
                {
		   			"swf",
                    "animation",
                    "zhtml"
                };
        }

        /// <summary>
        /// 获取音频视频格式
        /// </summary>
        public static List<string> GetAudioVideoFormat()
        {
            // Audio and video extensions share one list because AudioVideo has a single filter.
            return new List<string>
                {
		   			"mp3",
                    "mid",
					"rm",
					"audio",
					"aac",
					"wma",
					"wav",
					"mp4",
					"mpg",
					"wmv",
					"avi",
					"3gp",
					"flv"
                };
        }

        /// <summary>
        /// 获取图片格式
        /// </summary>
        public static List<string> GetImageFormat()
        {
            return new List<string>
                {
		   			"jpg",
					"gif",
                    "png",
                    "img",
                    "image",
                    "jpeg",
                    "bmp"
                };
        }

        /// <summary>
        /// 获取文本格式
        /// </summary>
        public static List<string> GetTextFormat()
        {
            // doc and docx count as text here, while pdf, ppt, xls and zip appear only in the
            // PrepareLog extension list in GetSubContentInSql.
            return new List<string>
                {
		   			"txt",
					"xml",
                    "html",
                    "chm",
                    "doc",
                    "docx"
                };
        }

        /// <summary>
        /// 获取备课计划下资源文件子类型
        /// </summary>
        public static List<string> GetPrepareLogSubContentType()
        {
            // Used for PrepareLog filtering; GetSubContentInSql widens it with an extension test.
            return new List<string>
                {
                    EnumUtils.EnumToString(SubContentTypeEnum.plan),
                    EnumUtils.EnumToString(SubContentTypeEnum.homeExercise),
                    EnumUtils.EnumToString(SubContentTypeEnum.tellingNote)
                };
        }

        /// <summary>
        /// 获取游戏练习下资源文件子类型
        /// </summary>
        private static List<string> GetGameExercisesSubContentType()
        {
            // GameExercises filters on this single subtype.
            return new List<string>
                {
                    EnumUtils.EnumToString(SubContentTypeEnum.GameExercise)
                };
        }

        /// <summary>
        /// Has the same three values as GetPrepareLogSubContentType plus interactive, which is
        /// inserted third.
        /// </summary>
        public static List<string> GetPrepareLogSubContentTypeCache()
        {
            return new List<string>
                {
                    EnumUtils.EnumToString(SubContentTypeEnum.plan),
                    EnumUtils.EnumToString(SubContentTypeEnum.homeExercise),
                    EnumUtils.EnumToString(SubContentTypeEnum.interactive),
                    EnumUtils.EnumToString(SubContentTypeEnum.tellingNote),
                };
        }
        /// <summary>
        /// 获取试卷下资源文件子类型
        /// </summary>
        public static List<string> GetPaperSubContentType()
        {
            // Paper filters on this single personalPaper subtype.
            return new List<string>
                {
                    EnumUtils.EnumToString(SubContentTypeEnum.personalPaper)
                };
        }

        /// <summary>
        /// 获取在线格式
        /// </summary>
        private static List<string> GetOnlineFormat()
        {
            return new List<string>
                {
		   			"online"

                };
        }

        /// <summary>
        /// Returns null for any type outside the five cases. GetFormatInSql is reached only for the
        /// four media types, so this null does not reach GetInSql through the shown routing.
        /// </summary>
        private static List<string> GetFormat(ResourceType resourceType)
        {
            switch (resourceType)
            {
                case ResourceType.Animation:
                    return GetAnimationFormat();
                case ResourceType.AudioVideo:
                    return GetAudioVideoFormat();
                case ResourceType.Image:
                    return GetImageFormat();
                case ResourceType.Text:
                    return GetTextFormat();
                case ResourceType.Other:
                    // Other combines the four media lists in order, so it begins swf, animation,
                    // zhtml, mp3.
                    List<string> tempFormatList = new List<string>();

                    tempFormatList.AddRange(GetAnimationFormat());
                    tempFormatList.AddRange(GetAudioVideoFormat());
                    tempFormatList.AddRange(GetImageFormat());
                    tempFormatList.AddRange(GetTextFormat());

                    return tempFormatList;
            }

            return null;
        }

        /// <summary>
        /// 根据资源类型返回文件子类格式
        /// </summary>
        /// <param name="resourceType"></param>
        /// <returns></returns>
        private static List<string> GetSubContentType(ResourceType resourceType)
        {
            // Paper, PrepareLog and GameExercises map to their fixed lists, Other is computed from
            // the enum, and every other type returns null.
            switch (resourceType)
            {
                case ResourceType.Paper:
                    return GetPaperSubContentType();
                case ResourceType.PrepareLog:
                    return GetPrepareLogSubContentType();
                case ResourceType.GameExercises:
                    return GetGameExercisesSubContentType();
                case ResourceType.Other:
                    List<string> stringList = new List<string>();
                    // Other takes every SubContentTypeEnum value except the twelve skipped below.
                    // A new enum member therefore joins Other automatically unless it is added to
                    // the skip list.
                    foreach (var sctValue in System.Enum.GetValues(typeof(SubContentTypeEnum)))
                    {
                        // Enum.GetValues yields values of the enum type itself, so the TestPaper
                        // fallback is not reached in practice.
                        var sct = sctValue is SubContentTypeEnum ? (SubContentTypeEnum)sctValue : SubContentTypeEnum.TestPaper;
                        switch (sct)
                        {
                            case SubContentTypeEnum.homeExercise:
                            case SubContentTypeEnum.personalPaper:
                            case SubContentTypeEnum.plan:
                            case SubContentTypeEnum.tellingNote:
                            case SubContentTypeEnum.TestPaper:
                            case SubContentTypeEnum.interactive:
                            case SubContentTypeEnum.elearing:
                            case SubContentTypeEnum.videoInDesk:
                            case SubContentTypeEnum.voiceInDesk:
                            case SubContentTypeEnum.roleAndEffect:
                            case SubContentTypeEnum.EXERCISE:
                            case SubContentTypeEnum.GameExercise:
                                continue;
                            default:
                                stringList.Add(EnumUtils.EnumToString(sct));
                                break;
                        }
                    }

                    return stringList;
            }

            return null;
        }
        #endregion

        /// <summary>
        /// 拼接格式判断条件语句
        /// </summary>
        /// <param name="resourceType"></param>
        /// <returns></returns>
        private static string GetFormatInSql(ResourceType resourceType)
        {
            List<string> formatList = GetFormat(resourceType);

            // Builds the extension filter from the format list; for example, Animation gives
            // Extension IN ( 'swf','animation','zhtml' ).
            return RalmeNix.DBCommon.Resource.Condition.CondtionOperatorUtils.GetInSql("Extension", formatList);
        }

        /// <summary>
        /// 拼接子类型判断条件语句
        /// </summary>
        /// <param name="resourceType"></param>
        /// <returns></returns>
        private static string GetSubContentInSql(ResourceType resourceType)
        {
            List<string> subContentTypeList = GetSubContentType(resourceType);

            // For the four subtype resource types the list is non-null, so GetInSql always gets a
            // list here.
            string strSql = RalmeNix.DBCommon.Resource.Condition.CondtionOperatorUtils.GetInSql("SubContentType", subContentTypeList);

            // PrepareLog matches rows whose subtype is in the list or whose Extension is one of
            // the listed document and archive extensions, with pdf in both lower and upper case.
            if (ResourceType.PrepareLog == resourceType)
            {
                // The outer parentheses keep the OR local. When the fragment is joined to other
                // conditions with AND, AND binds tighter than OR, so without them the extension
                // test would bypass the other filters. The result reads ( SubContentType IN ( ...
                // ) OR Extension in ( ... ) ).
                StringBuilder tempStrsql = new StringBuilder("( ");
                tempStrsql.Append(strSql);
                tempStrsql.Append(String.Format(" OR Extension in ('pdf','PDF','ppt','pptx','xls','xlsx','zip') )"));

                return tempStrsql.ToString();
            }

            return strSql;
        }

        /// <summary>
        /// 根据资源类型选取判断条件
        /// </summary>
        /// <param name="resourceType"></param>
        /// <returns></returns>
        public static string GetResourceTypeInSql(string resourceType)
        {
            // The name is converted with EnumUtils.StringToEnum and then routed the same way as in
            // the enum overload.
            ResourceType tempResourceType = EnumUtils.StringToEnum<ResourceType>(resourceType);
            // Types with no case here, such as All and EBook, yield an empty string.
            switch (tempResourceType)
            {
                case ResourceType.Animation:
                case ResourceType.AudioVideo:
                case ResourceType.Image:
                case ResourceType.Text:
                    return GetFormatInSql(tempResourceType);
                case ResourceType.Paper:
                case ResourceType.PrepareLog:
                case ResourceType.GameExercises:
                case ResourceType.Other:
                    return GetSubContentInSql(tempResourceType);
            }

            return string.Empty;
        }

        /// <summary>
        /// 根据资源类型选取判断条件
        /// </summary>
        /// <param name="resourceTypeEnum"></param>
        /// <returns></returns>
        public static string GetResourceTypeInSql(ResourceType resourceTypeEnum)
        {
            // Uses the same routing as the string overload, for callers that already hold the enum
            // value.
            switch (resourceTypeEnum)
            {
                case ResourceType.Animation:
                case ResourceType.AudioVideo:
                case ResourceType.Image:
                case ResourceType.Text:
                    return GetFormatInSql(resourceTypeEnum);
                case ResourceType.Paper:
                case ResourceType.PrepareLog:
                case ResourceType.GameExercises:
                case ResourceType.Other:
                    return GetSubContentInSql(resourceTypeEnum);
            }
            return string.Empty;
        }

        /// <summary>
        /// 资源数据转换
        /// </summary>
        /// <param name="resourceCache"></param>
        /// <param name="dbDataReader"></param>
        public static void GetResourceCache(ref IResourceCache resourceCache, DbDataReader dbDataReader)
        {
            // Each property is read from a named column, so the reader must expose every column
            // named here, including QusetionType and RefrenceCount as spelled.
            resourceCache.resourcesId = ObjectConvertHelper.GetString(dbDataReader["ResourceId"]);
            resourceCache.resourceVersion = ObjectConvertHelper.GetString(dbDataReader["ResourceVersion"]);
            resourceCache.resourceCode = ObjectConvertHelper.GetString(dbDataReader["ResourceCode"]);
            resourceCache.resourcesName = ObjectConvertHelper.GetString(dbDataReader["ResourceName"]);
            resourceCache.contentType = ObjectConvertHelper.GetString(dbDataReader["ContentType"]);
            resourceCache.subContentType = ObjectConvertHelper.GetString(dbDataReader["SubContentType"]);
            resourceCache.format = ObjectConvertHelper.GetString(dbDataReader["Extension"]);
            resourceCache.sectionId = ObjectConvertHelper.GetString(dbDataReader["SectionId"]);
            resourceCache.gradeId = ObjectConvertHelper.GetString(dbDataReader["GradeId"]);
            resourceCache.subjectId = ObjectConvertHelper.GetString(dbDataReader["SubjectId"]);
            resourceCache.termId = ObjectConvertHelper.GetString(dbDataReader["TermId"]);
            resourceCache.questionType = ObjectConvertHelper.GetString(dbDataReader["QusetionType"]);
            resourceCache.typeLevelLabelName = ObjectConvertHelper.GetString(dbDataReader["TypeLevelLabelName"]);
            // RefrenceCount is read as an int and written back as text with the invariant culture,
            // so 1200 becomes "1200" with no grouping separator.
            resourceCache.referTimes = ObjectConvertHelper.GetInt(dbDataReader["RefrenceCount"]).ToString(CultureInfo.InvariantCulture);
            resourceCache.lastUpdateTime = ObjectConvertHelper.GetString(dbDataReader["LastModifyTime"]);
            resourceCache.shareRange = ObjectConvertHelper.GetString(dbDataReader["ShareRange"]);
            resourceCache.jsonPath = ObjectConvertHelper.GetString(dbDataReader["JsonPath"]);
            resourceCache.creatorId = ObjectConvertHelper.GetString(dbDataReader["CreatorId"]);
            resourceCache.UnSyncTimes = ObjectConvertHelper.GetLong1(dbDataReader["UnSyncTimes"]);
            resourceCache.Reserve = ObjectConvertHelper.GetString(dbDataReader["Reserve"]);
            resourceCache.CreatorName = ObjectConvertHelper.GetString(dbDataReader["CreatorName"]);

            // A row with an empty ResourceId falls back to LocalResourceId, so resourcesId is
            // filled whenever either column has a value.
            if (string.IsNullOrEmpty(resourceCache.resourcesId))
            {
                resourceCache.resourcesId = ObjectConvertHelper.GetString(dbDataReader["LocalResourceId"]);
            }

            // Only a value of 1 from GetInt means the resource can be queried; any other result
            // gives false.
            int isCanQuery = ObjectConvertHelper.GetInt(dbDataReader["IsCanQuery"]);
            resourceCache.isCanQuery = isCanQuery == 1;
        }
        /// <summary>
        /// 根据资源类型获得资源类型名字
        /// <param name="resourceType">资源类型</param>
        /// </summary>
        public static String GetResourceTypeNameByType(ResourceType resourceType)
        {
            // Returns Chinese display names; AudioVideo gets the audio label, and types without a
            // case return an empty string.
            switch (resourceType)
            {
                case ResourceType.All:
                    return "全部";
                case ResourceType.PrepareLog:
                    return "课件";
                case ResourceType.Animation:
                    return "动画";
                case ResourceType.AudioVideo:
                    return "音频";
                case ResourceType.Paper:
                    return "试卷";
                case ResourceType.EBook:
                    return "电子书";
                case ResourceType.Image:
                    return "图片";
                case ResourceType.Text:
                    return "文本";
                case ResourceType.GameExercises:
                    return "游戏练习";
                case ResourceType.Other:
                    return "其他";
                default:
                    break;
            }
            return String.Empty;
        }
    }
}
