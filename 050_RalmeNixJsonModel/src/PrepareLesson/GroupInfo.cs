/*
 * Group data extended with a publish flag and the group's students; isPublishPubEnum maps
 * Published and UnPublish to the codes "1" and "0" held in isPublish.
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
    /// 小组信息
    /// </summary>
     [Serializable]
    public class GroupInfo : GroupInfoBase
    {
        public enum isPublishPubEnum
        {
            #region
            /// <summary>
            /// 已发布
            /// </summary>
            [EnumDescription("1")]
            Published = 0,
            /// <summary>
            /// 未发布
            /// </summary>
            [EnumDescription("0")]
            UnPublish = 1
            #endregion
        }
        public string isPublish { get; set; }

        /// <summary>
        /// This is a public field, not a property; Newtonsoft.Json still reads and writes public
        /// fields by default.
        /// </summary>
        public List<TaskStudentInfo> student4GroupList;
    }

}
