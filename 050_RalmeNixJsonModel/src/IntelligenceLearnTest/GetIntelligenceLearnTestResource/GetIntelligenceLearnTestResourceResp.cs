using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
#region

#endregion

namespace RalmeNix.JsonModel.IntelligenceLearnTest.GetIntelligenceLearnTestResource
{
    #region


    #endregion

    /// <summary>
    /// Response to the getIntelligenceLearnTestResourceList portal; the portal name matches the
    /// request class so the two pair up.
    /// </summary>
    [Portal(ProtalName = "getIntelligenceLearnTestResourceList")]
    public class GetIntelligenceLearnTestResourceResp : IRespBase
    {
        #region 公共属性

        /// <summary>
        ///     资源列表
        /// </summary>
        public List<LearnTestResource> resourceList { get; set; }

        /// <summary>
        ///     接口通用返回结果
        /// </summary>
        public ServerResult serverResult { get; set; }

        #endregion
    }

    /// <summary>
    /// One resource attached to a chapter or knowledge point. The four properties that go through
    /// GetValue and SetValue live in the ModelBase store and can notify bound views; the plain auto
    /// properties do not notify when changed.
    /// </summary>
    public class LearnTestResource: ModelBase
    {
        #region 公共属性

        /// <summary>
        ///     资源内容索引
        /// </summary>
        public string contentKey { get; set; }

        /// <summary>
        ///     资源内容号
        /// </summary>
        public string contentNo { get; set; }

        /// <summary>
        ///     资源文件的唯一ID，分发协议根据该参数实现文件的统一寻址
        /// </summary>
        public string fileId { get; set; }

        /// <summary>
        ///     文件md5
        /// </summary>
        public string fileMd5 { get; set; }

        /// <summary>
        ///     文件大小，字节单位
        /// </summary>
        public string fileSize { get; set; }

        /// <summary>
        ///     文件下载地址
        /// </summary>
        public string fileUrl
        {
            // The key passed to GetValue and SetValue must match the property name, or the getter
            // will read a different slot from the one the setter writes.
            get { return GetValue<string>("fileUrl"); }
            set { SetValue("fileUrl", value); }
        }

        /// <summary>
        ///     视频格式，如果为视频资源，建议个客户端根据网速帮用户选择相应码率的视频，各种码率对应的格式，都有它自己format类型
        /// </summary>
        public string format
        {
            get { return GetValue<string>("format"); }
            set { SetValue("format", value); }
        }

        /// <summary>
        ///     是否已经加密（当资源内容是文件时有意义）0-未加密 1-已加密
        /// </summary>
        public string isEncrypt
        {
            // Kept as a string, so comparisons must use the text values 0 and 1 given above, not a
            // bool.
            get { return GetValue<string>("isEncrypt"); }
            set { SetValue("isEncrypt", value); }
        }

        /// <summary>
        ///     是否为流媒体
        /// </summary>
        public string isStreamFile { get; set; }

        /// <summary>
        ///     更新时间
        /// </summary>
        public string lastUpdateTime { get; set; }

        /// <summary>
        ///     资源ID
        /// </summary>
        public string resourceId { get; set; }

        /// <summary>
        ///     资源名称
        /// </summary>
        public string resourceName
        {
            get { return GetValue<string>("resourceName"); }
            set { SetValue("resourceName", value); }
        }

        /// <summary>
        ///     资源类型 1-音频 2-视频 3-Flash 4-FlashVideo 5-图片 6-媒体文档 7-办公文档 8-动画 9-可翻书的Web来源
        ///     10-不可拼翻书的Web来源 11-app 12-viewer应用 13-课件资源 14-脚本 15-可执行代码
        /// </summary>
        public string resourceType { get; set; }

        /// <summary>
        ///     资源版本号
        /// </summary>
        public string resourceVersion { get; set; }

        /// <summary>
        ///     流媒体号
        /// </summary>
        public string streamUrl { get; set; }

        /// <summary>
        ///     内容子类型 知识点演示视频资源 17 知识点题目资源 28 补充资料资源 29 知识点讲解题7
        /// </summary>
        public string subContentType
        {
            // Codes are strings such as 17 or 28; compare them as text.
            get { return GetValue<string>("subContentType"); }
            set { SetValue("subContentType", value); }
        }

        /// <summary>
        ///     流媒体码率格式
        /// </summary>
        public string subMediaFormat { get; set; }

        #endregion
    }
}
