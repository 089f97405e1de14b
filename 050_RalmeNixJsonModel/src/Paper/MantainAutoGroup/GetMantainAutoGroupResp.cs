/*
 * Response for mantainAutoGroup: it returns a GroupRecord of the same type the request sends, with
 * its settings and resources, plus the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Paper.MantainAutoGroup
{
    #region getMantainAutoGroup接口定义

    [Portal(ProtalName = "mantainAutoGroup")]
    public class GetMantainAutoGroupResp : IRespBase
    {
        #region 响应字段
        
        public GroupRecord groupRecord { get; set; }
        public ServerResult serverResult { get; set; }
        #endregion
    }

    #endregion
}
