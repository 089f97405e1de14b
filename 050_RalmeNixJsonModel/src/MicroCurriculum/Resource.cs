/*
 * Describes one resource attached to a task, such as an item in a task's video, paper or common
 * list. It holds type codes, format, encryption values and the files that carry its content. Only
 * resourceName and fileList notify bindings; the rest are plain properties.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;
using RalmeNix.JsonModel.PublicInterface;

namespace RalmeNix.JsonModel.MicroCurriculum
{
    [Serializable]
    public class Resource : ModelBase , IItem
    {
        /// <summary>
        /// 资源Id
        /// </summary>
        public String resourceId { set; get; }

        String _resourceName;
        /// <summary>
        /// 资源名称
        /// </summary>
        public String resourceName
        {
            set
            {
                _resourceName = value;
                RaisePropertyChanged("resourceName");
            }
            get { return _resourceName; }
        }
        /// <summary>
        /// 二级资源类型
        /// </summary>
        public String subContentType { set; get; }
        /// <summary>
        /// 资源类型
        /// </summary>
        public String contentType { set; get; }
        /// <summary>
        /// 序号
        /// </summary>
        public String orderNo { set; get; }
        /// <summary>
        /// 资源类型 1:本地资源 2:服务器资源 3:老师提交的资源 
        /// </summary>
        public String resourceType { set; get; }
        /// <summary>
        /// 文件格式
        /// </summary>
        public String format { set; get; }
        /// <summary>
        /// 加密标识
        /// </summary>
        public String encryptStates { set; get; }
        /// <summary>
        /// 加密秘钥
        /// </summary>
        public String contentKey { set; get; }

        /// <summary>
        /// Stays null until first read or assignment; the getter fills it in.
        /// </summary>
        List<File> _fileList;
        /// <summary>
        /// 文件存储集合
        /// </summary>
        public List<File> fileList
        {
            set
            {
                _fileList = value;
                RaisePropertyChanged("fileList");
            }
            // Creates an empty list on demand, so the getter never returns null, even after null
            // is assigned. This creation raises no notification, and files added to the list are
            // not observed, since it is a plain List.
            get { return _fileList ?? (_fileList = new List<File>()); }
        }

        public String classId { get; set; }

        /// <summary>
        /// 任务ID
        /// </summary>
        public String taskId { get; set; }

        public String resourceCode { get; set; }
    }
}
