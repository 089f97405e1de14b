using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.ResourceOperate.getNewWordZHTMLUrl
{
    /// <summary>
    /// 生字下载zhtml请求
    /// </summary>
    [Portal(ProtalName = "getNewWordZHTMLUrl",CachePropertyName="content")]
    public class GetNewWordZHTMLUrlReq : IReqBase
    {
        /// <summary>
        /// 生字
        /// </summary>
        public string wordKey { get; set; }

        /// <summary>
        /// 【汉字拼音】
        /// </summary>
        public string pinYin { get; set; }
    }
}
