/*
 * Plain data record for a paper linked to a task: the paper's id, title and URL, the related task
 * and publish ids, and the class id, with no behavior.
 */
using System.Xml.Serialization;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.JsonModel.PublicInterface;
using Newtonsoft.Json;
using RalmeNix.JsonModel.Attributes;
using System;

namespace RalmeNix.JsonModel.PrepareLesson
{
    /// <summary>
    /// 试卷类对象
    /// </summary>
     [Serializable]
    public class Paper
    {
        /// <summary>
        /// 试卷ID
        /// </summary>
        public string paperId { get; set; }
        public string paperTitle { get; set; }
        public string paperUrl { get; set; }
        public string taskId { get; set; }
        public string publishId { get; set; }
        /// <summary>
        /// 班级id
        /// </summary>
        public string classId { get; set; }
    }
}
