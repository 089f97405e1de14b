/*
 * Student data extended with a status string, plus StuPubEnum mapping Published and UnPublish to
 * the publish codes "1" and "0".
 */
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
    /// 学生信息
    /// </summary>
     [Serializable]
    public class TaskStudentInfo : StudentInfoBase
    {
        /// <summary>
        /// 班级状态   -2：已被置灰-1：已删除0：未开始1：进行中2：已结束
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// Published has value 0 but code "1", and UnPublish has value 1 but code "0".
        /// </summary>
        public enum StuPubEnum
        {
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
        }
        

    }

}
