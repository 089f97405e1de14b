/*
 * Class data extended with a status string and the class's groups, plus an enum whose
 * EnumDescription codes are the values that status holds.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.LaunchMVVM.Model;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.PublicInterface;
using Newtonsoft.Json;
using RalmeNix.JsonModel.Attributes;
using System;

namespace RalmeNix.JsonModel.PrepareLesson
{
    /// <summary>
    /// 班级信息
    /// </summary>
     [Serializable]
    public class ClassClassInfo : ClassInfoBase
    {
        /// <summary>
        /// 班级状态   -2：已置灰-1：已删除0：待发布1：进行中2：已结束
        /// </summary>
        public string status { get; set; }

        public List<GroupInfo> groupList { get; set; }

        /// <summary>
        /// The member values 0 to 4 are not the codes; the EnumDescription strings "-2" to "2" are
        /// what status holds. For example, status "-1" corresponds to Deleted, whose own value is
        /// 1.
        /// </summary>
        public enum ClassStatusEnum
        {
            /// <summary>
            /// 班级状态已置灰
            /// </summary>
            [EnumDescription("-2")]
            Disable = 0,
            /// <summary>
            /// 班级状态已删除
            /// </summary>
            [EnumDescription("-1")]
            Deleted = 1,
            /// <summary>
            /// 班级状态待发布
            /// </summary>
            [EnumDescription("0")]
            Create = 2,
            /// <summary>
            /// 班级状态进行中
            /// </summary>
            [EnumDescription("1")]
            Released = 3,
            /// <summary>
            /// 班级状态已结束
            /// </summary>
            [EnumDescription("2")]
            Finished = 4
        }

    }

}
