/*
 * Adds a status string to the shared student base for students listed in a task group. The nested
 * StuPubEnum gives "1" for published and "0" for unpublished through EnumDescription; no code here
 * ties it to status.
 */
using System;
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
    /// Serializable so it can travel inside GroupInfo.student4GroupList.
    /// </summary>
    [Serializable]
    public class TaskStudentInfo:StudentInfoBase
    {
        /// <summary>
        /// 状态
        /// </summary>
        public String status { get; set; }

        /// <summary>
        /// 班级发布状态
        /// </summary>
        public enum StuPubEnum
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
    }
}
