/*
 * Response to a batch evaluation submission, holding only the server result; its Portal tag names
 * a resource cache type while caching is off.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Evaluate.BatchSubmitEvaluate
{
    /// <summary>
    /// 批量提交评价响应
    /// </summary>
    [Portal(ProtalName = "batchSubmitEvaluate", IsNeedCache = false, CacheType = CacheType.ResourceCache)]
    public class BatchSubmitEvaluateRsp : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
