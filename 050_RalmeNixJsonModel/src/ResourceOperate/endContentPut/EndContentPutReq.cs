using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.ResourceOperate.endContentPut
{
    /// <summary>
    /// 结束上传资源内容 输入项目
    /// </summary>
    [Portal(ProtalName = "endContentPut")]
    public class EndContentPutReq : IReqBase
    {
        /// <summary>
        /// 资源ID
        /// </summary>
        public string putId { get; set; }
    }
}
