/*
 * Holds one attachment of a student's answer: its publish ID, name, file type and resource
 * subtype. Every property is a plain string without change notification.
 */
using System;
using System.Xml.Serialization;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;
namespace RalmeNix.JsonModel.MicroCurriculum
{
    /// <summary>
    /// 作答附件
    /// </summary>
    public class ResultPicList : ModelBase
    {
        public String fileType { set; get; }
        /// <summary>
        /// 主表ID
        /// </summary>
        public String publishId { set; get; }
        public String resultPicName { set; get; }
        public String resultPicType { set; get; }
        public String subContentType { set; get; }
    }
}
