using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.WorksLibrary.CheckIsExistPicture
{
    /// <summary>
    /// 检查图片是否重复请求类
    /// </summary>
    [Portal(ProtalName = "checkIsExistPicture")]
    public class CheckIsExistPictureReq : IReqBase
    {
        /// <summary>
        /// 目录id 列表
        /// </summary>
        public List<string> catalogIdList { get; set; }

        /// <summary>
        /// 文件md5 值, 可选，如果不为空检查与MD5值相关联的图片是否存在重复的图片
        /// </summary>
        public string md5file { get; set; }

        /// <summary>
        /// 图片名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 图片类型
        /// </summary>
        public string resourceType { get; set; }
    }
}
