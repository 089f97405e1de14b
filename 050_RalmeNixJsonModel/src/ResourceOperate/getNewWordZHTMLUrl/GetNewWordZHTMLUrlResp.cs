/*
 * Response for getNewWordZHTMLUrl that holds the returned Content and the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.ResourceOperate.getNewWordZHTMLUrl
{
    /// <summary>
    /// 生字下载zhtml响应
    /// </summary>
    [Portal(ProtalName = "getNewWordZHTMLUrl", CachePropertyName = "content")]
    public class GetNewWordZHTMLUrlResp:IRespBase
    {
        /// <summary>
        /// CachePropertyName in the attribute refers to this property by its string name, so
        /// renaming it means changing both.
        /// </summary>
        public Content content { get; set; }

        /// <summary>
        /// 服务器返回结果
        /// </summary>
        public ServerResult serverResult { get; set; }

    }
}
