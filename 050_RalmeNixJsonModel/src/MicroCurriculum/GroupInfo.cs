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
using RalmeNix.JsonModel.MicroCurriculum;

namespace RalmeNix.JsonModel.MicroCurriculum
{
    /// <summary>
    /// 分组
    /// </summary>
    [Serializable]
    public class GroupInfo : GroupInfoBase
    {
        /// <summary>
        /// 班级发布状态
        /// </summary>
        public enum isPublishPubEnum
        {
            /// <summary>
            /// 已发布
            /// </summary>
            [EnumDescription("1")]
            Published,
            /// <summary>
            /// 未发布
            /// </summary>
            [EnumDescription("0")]
            UnPublish
        }
        /// <summary>
        /// 组下的学生
        /// </summary>
        public List<TaskStudentInfo> student4GroupList;
        /// <summary>
        /// 是否已发布
        /// </summary>
        public String isPublish { get; set; }
    }
}
