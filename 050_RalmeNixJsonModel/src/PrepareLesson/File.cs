using System;
using System.Xml.Serialization;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.LaunchMVVM.Model;
using System.IO;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.PrepareLesson
{
    /// <summary>
    /// 预习文件
    /// </summary>
    [Serializable]
    public class File
    {
        /// <summary>
        /// 文件名
        /// </summary>
        public string fileName { get; set; }
        /// <summary>
        /// 文件路径
        /// </summary>
        public string filePath { get; set; }
        /// <summary>
        /// 文件类型
        /// </summary>
        public string fileType { get; set; }
        /// <summary>
        /// 资源编号
        /// </summary>
        public string resourceNo { get; set; }
        /// <summary>
        /// 是否是流媒体文件
        /// </summary>
        public string isStreamFile { get; set; }
        /// <summary>
        /// 预览快照路径
        /// </summary>
        public string snapshotPath { get; set; }
    }
}
