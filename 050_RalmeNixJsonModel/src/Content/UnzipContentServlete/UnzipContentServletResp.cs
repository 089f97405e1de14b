/*
 * Matching response for the same servlet path and module; it carries only the server result, with
 * no payload.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Content.UnzipContentServlete
{
    [Portal(ProtalName = "servlet/UnzipContentServlet", Module = ModuleEnum.Dls)]
    public class UnzipContentServletResp : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
