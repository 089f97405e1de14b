/*
 * Request for getContentListByMd5 that looks up content by a single file MD5 string.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.ResourceOperate.getContentListByMd5Req
{
    [Portal(ProtalName="getContentListByMd5")]
    public class GetContentListByMd5Req : IReqBase
    {
        public string fileMd5 { get; set; }
    }
}
