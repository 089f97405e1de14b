/*
 * Request for the getClassRootPictures portal; its attribute sets IsNeedCache with
 * CacheType.SearchList. Every filter, including times and sort order, is sent as a string.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.JsonModel.WorksLibrary.getClassRootPictures
{
    [Portal(ProtalName = "getClassRootPictures", IsNeedCache = true, CacheType = CacheType.SearchList)]
    public class GetClassRootPicturesReq : IReqBase
    {
        public string classId { get; set; }
        public string isSelectRoot { get; set; }

        public string name { get; set; }

        public string resourceType { get; set; }
        public string startTime { get; set; }

        public string endTime { get; set; }

        public string sortOrder { get; set; }
    }
}
