/*
 * Reply to SetSubTaskPropertyReq under the same portal name; serverResult is its only field.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Task.SetSubTaskProperty
{
    /// <summary>
    /// 开启/关闭小组建议
    /// </summary>
    [Portal(ProtalName = "setSubTaskProperty")]
    public class SetSubTaskPropertyResp:IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
