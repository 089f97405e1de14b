using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.CloudFile.getFileList
{
    /// <summary>
    /// 获取文件列表响应
    /// </summary>
    [Portal(ProtalName = "getFileList", Module = ModuleEnum.AIDisk)]
    public class GetFileListResp : IRespBase
    {
        /// <summary>
        /// May be null when the server returns no files, so callers should check before iterating.
        /// </summary>
        public List<CloudFileInfo> fileList { get; set; }
        public ServerResult serverResult { get; set; }
    }

    /// <summary>
    /// 获取个人文档返回数据
    /// </summary>
    [Serializable]
    public class CloudFileInfo: ModelBase
    {
        /// <summary>
        /// 文件id
        /// </summary>
        public string fileId { get; set; }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string fileName { get; set; }
        /// <summary>
        /// 文件大小
        /// </summary>
        public string fileSize { get; set; }

        /// <summary>
        /// 文件存放路径
        /// </summary>
        public string filePath { get; set; }

        /// <summary>
        /// 格式:ppt/doc/jpg/rar/mp3/mp4/flv/sb
        /// </summary>
        public string format { get; set; }

        /// <summary>
        /// 文件创建人姓名
        /// </summary>
        public string creatorName { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public string createtime { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public string lastUpdateTime { get; set; }

        /// <summary>
        /// 指纹编码
        /// </summary>
        public string fileMd5 { get; set; }

        /// <summary>
        /// 是否是共享给我的
        /// </summary>
        public string isShare { get; set; }

        /// <summary>
        /// 目录Id
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        /// 本地地址
        /// </summary>
        [JsonIgnore]
        public string localPath { get; set; }
        /// <summary>
        /// 资源Id(子课件id)
        /// </summary>
        [JsonIgnore]
        public string contentId { get; set; }

        /// <summary>
        /// 是否加密 0：未加密 1：已加密  使用后端返回字段
        /// </summary>
        public string isEncrypt { get; set; }
        /// <summary>
        /// 迁移用
        /// </summary>
        public string fileUrl { get; set; }
        /// <summary>
        /// 是否允许使用
        /// </summary>
        [JsonIgnore]
        public bool IsAllowUse
        {
            // Local flag, default true, so a file is usable until something clears it.
            get { return _isAllowUse; }
            set
            {
                _isAllowUse = value;
                RaisePropertyChanged("IsAllowUse");
            }
        }
        private bool _isAllowUse = true;
    }
}
