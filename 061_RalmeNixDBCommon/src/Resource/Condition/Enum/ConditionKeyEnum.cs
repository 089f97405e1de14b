/*
 * Lists the keys that resource search conditions can use. Each member carries an EnumDescription
 * text naming a column. Every member except None also carries one or more Nick values giving the
 * lower-camel key names linked to it; for example, bookId and preparelogId are both Nicks of
 * ResourceId. LastModifyTime has five Nicks, including both updateTime and updatetime, so spelling
 * variants are listed separately.
 */
using MelroRex.LaunchUtils;
using System;

namespace RalmeNix.DBCommon.Resource.Condition.Enum
{
      /// <summary>
      /// Member order sets the underlying values, with None as 0, so inserting a member shifts
      /// every later value.
      /// </summary>
      internal enum ConditionKeyEnum
    {

        /// <summary>
        /// None carries no Nick, so no incoming key name is linked to it.
        /// </summary>
        [EnumDescriptionAttribute("")]
        None,
        /// <summary>
        /// 科目
        /// </summary>
        [EnumDescriptionAttribute("SubjectId")]
        [Nick("subjectId")]
        SubjectId,

        /// <summary>
        /// 最后更新时间
        /// </summary>
        [EnumDescriptionAttribute("LastModifyTime")]
        [Nick("lastUpdateTime")]
        [Nick("createdate")]
        [Nick("year")]
        [Nick("updateTime")]
        [Nick("updatetime")]
        LastModifyTime,

        /// <summary>
        /// 学期
        /// </summary>
        [Nick("termId")]
        [Nick("term")]
        [EnumDescriptionAttribute("TermId")]
        TermId,

        /// <summary>
        /// 年级
        /// </summary>
        [EnumDescriptionAttribute("GradeId")]
        [Nick("grade")]
        [Nick("gradeId")]
        GradeId,

        /// <summary>
        /// 查看次数
        /// </summary>
        [EnumDescriptionAttribute("RefrenceCount")]
        [Nick("referTimes")]
        RefrenceCount,

        /// <summary>
        /// 资源名称或者关键字
        /// </summary>
        [EnumDescriptionAttribute("ResourceName")]
        [Nick("searchKey")]
        [Nick("resourcesName")]
        [Nick("title")]
        [Nick("bookName")]
        ResourceName,

        /// <summary>
        /// 学段
        /// </summary>
        [Nick("schoolSection")]
        [Nick("paragraphId")]
        [Nick("sectionId")]
        [EnumDescriptionAttribute("SectionId")]
        SectionId,

        /// <summary>
        /// 书籍id
        /// </summary>
        [EnumDescriptionAttribute("ResourceId")]
        [Nick("bookId")]
        [Nick("preparelogId")]
        ResourceId,

        /// <summary>
        /// 试题类型
        /// </summary>
        [Nick("questionType")]
        [EnumDescriptionAttribute("QusetionType")]
        QusetionType,


        /// <summary>
        /// 共享 范围
        /// </summary>
        [Nick("sharerange")]
        [EnumDescriptionAttribute("ShareRange")]
        ShareRange,

        /// <summary>
        /// 创建者
        /// </summary>
        [Nick("creatorId")]
        [EnumDescriptionAttribute("CreatorId")]
        CreatorId,


    
    }
}
