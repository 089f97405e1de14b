/*
 * Response for getClassPictureCatalog, with a list of ClassPictureCatalog entries and the server
 * result. The list has no lazy default and stays null unless set.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.WorksLibrary.getClassPictureCatalog
{
    [Portal(ProtalName = "getClassPictureCatalog")]
    public class getClassPictureCatalogResp : IRespBase
    {
        public List<ClassPictureCatalog> classPictureCatalogList { get; set; }

        public ServerResult serverResult { get; set; }
    }
}
