/*
 * Describes a class that a task targets, along with the groups inside it, for JSON exchange. The
 * status string holds the same codes that the nested ClassStatusEnum lists through its
 * EnumDescription values. Callers can turn an enum member into its stored code with helpers such
 * as EnumUtils.EnumToString, which MicroCourse also uses.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.PublicBaseClass;
using MelroRex.LaunchUtils;
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.MicroCurriculum
{
    /// <summary>
    /// Serializable allows binary serialization as well as JSON. groupList stays null until it is
    /// assigned or deserialized.
    /// </summary>
    [Serializable]
    public class ClassClassInfo : ClassInfoBase
    {
        /// <summary>
        /// 班级处理状态： -2：停用；-1:已删除；0:创建；1:下发；2:已结束
        /// </summary>
        public String status { set; get; }

        /// <summary>
        /// 班级下的分组
        /// </summary>
        public List<GroupInfo> groupList { get; set; }


        /// <summary>
        /// 班级发布状态
        /// </summary>
        public enum ClassStatusEnum
        {
            /// <summary>
            /// 停用
            /// </summary>
            [EnumDescription("-2")]
            Disable,
            /// <summary>
            /// 已删除
            /// </summary>
            [EnumDescription("-1")]
            Deleted,
            /// <summary>
            /// 创建
            /// </summary>
            [EnumDescription("0")]
            Create,
            /// <summary>
            /// 发布
            /// </summary>
            [EnumDescription("1")]
            Released,
            /// <summary>
            /// 已结束
            /// </summary>
            [EnumDescription("2")]
            Finished
        }
    }
}
