/*
 * Response for getContentInfo returning a single Content plus the ServerResult. Its attribute
 * names content as the cache property, pairing with the request's ResourceCache setting.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.ResourceOperate.getContentInfo
{
    [Portal(ProtalName = "getContentInfo", CachePropertyName = "content")]
    public class GetContentInfoResp : IRespBase
    {
        /// <summary>
        /// 资源对像
        /// </summary>
        public Content content { get; set; }

        public ServerResult serverResult
        {
            get;
            set;
        }
    }
}
