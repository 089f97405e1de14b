/*
 * One resource attached to a task: identifiers, content and format type strings, encryption fields
 * and a list of File entries. Only resourceName raises a change notification when set, so changes
 * to the other fields after binding do not refresh views.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.LaunchMVVM.Model;
using System.IO;
using RalmeNix.JsonModel.PublicInterface;
using Newtonsoft.Json;
using RalmeNix.JsonModel.Attributes;
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.PrepareLesson
{
    /// <summary>
    /// 资源
    /// </summary>
     [Serializable]
    public class Resource : ModelBase, IItem
    {
        /// <summary>
        /// 资源编号
        /// </summary>
        public string resourceNo { get; set; }
        /// <summary>
        /// 资源ID
        /// </summary>
        public string resourceId { get; set; }
        private string _resourceName;
        /// <summary>
        /// 资源名称
        /// </summary>
        public string resourceName
        {
            get { return _resourceName; }
            // Raises resourceName's change so a rename shows in bound views.
            set { _resourceName = value; RaisePropertyChanged("resourceName"); }
        }
        public string subContentType { get; set; }
        public string contentType { get; set; }
        /// <summary>
        /// 序号
        /// </summary>
        public string orderNo { get; set; }
        public string resourceType { get; set; }
        public string format { get; set; }
        public string encryptStates { get; set; }
        public string contentKey { get; set; }
        /// <summary>
        /// 文件列表
        /// </summary>
        public List<File> fileList { get; set; }
        public string classId { get; set; }
        public string taskId { get; set; }
        /// <summary>
        /// Stored as a separate string next to resourceId and resourceNo; this class does not link
        /// them.
        /// </summary>
        public string resourceCode { get; set; }

    }
}
