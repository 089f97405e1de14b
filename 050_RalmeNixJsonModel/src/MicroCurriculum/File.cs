/*
 * Holds one stored file of a resource: its name, path, type, server resource number and snapshot
 * path. Only filePath notifies bindings when it changes. The other members are plain
 * auto-properties, so a view bound to them does not refresh.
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
    [Serializable]
    public class File : ModelBase
    {
        /// <summary>
        /// 文件名称
        /// </summary>
        public String fileName { set; get; }

        /// <summary>
        /// Backing field for filePath; it is null until set.
        /// </summary>
        String _filePath;
        /// <summary>
        /// 文件路径
        /// </summary>
        public String filePath
        {
            set
            {
                _filePath = value;
                // The notification uses a literal name, so renaming filePath means changing this
                // string too.
                RaisePropertyChanged("filePath");
            }
            get { return _filePath; }
        }
        /// <summary>
        /// 文件类型
        /// </summary>
        public String fileType { set; get; }
        /// <summary>
        /// 资源服务器资源Id
        /// </summary>
        public String resourceNo { set; get; }
        /// <summary>
        /// ios5流媒体文件路径
        /// </summary>
        public String isStreamFile { set; get; }
        /// <summary>
        /// 截图文件路径
        /// </summary>
        public String snapshotPath { set; get; }
    }
}
