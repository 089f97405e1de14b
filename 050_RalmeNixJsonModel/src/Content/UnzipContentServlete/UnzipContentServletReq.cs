/*
 * Request for the Dls module's unzip servlet, naming the content by contentno and giving a
 * sourcePath.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Content.UnzipContentServlete
{
    [Portal(ProtalName = "servlet/UnzipContentServlet", Module = ModuleEnum.Dls)]
    public class UnzipContentServletReq : IReqBase
    {
        public string contentno { get; set; }
        public string sourcePath { get; set; }
    }
}
