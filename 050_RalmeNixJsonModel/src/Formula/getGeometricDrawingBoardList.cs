/*
 * Paged board-list query and its reply. The request combines a Pagination with lists of
 * SearchCondition and OrderMethod. The reply returns one GeometricDrawingBoardList per board,
 * together with serverResult and an integer totalNum.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RalmeNix.JsonModel.Formula
{
    [Portal(ProtalName = "getGeometricDrawingBoardList")]
    public class getGeometricDrawingBoardListReq:IReqBase
    {
        public Pagination pagination { get; set; }
        public List<SearchCondition> searchConditionList { get; set; }
        public List<OrderMethod> orderMethodList { get; set; }
    }



    [Portal(ProtalName = "getGeometricDrawingBoardList")]
    public class getGeometricDrawingBoardListRes:IRespBase
    {
        public List<GeometricDrawingBoardList> geometricDrawingBoardList { get; set; }
        public ServerResult serverResult { get; set; }
        /// <summary>
        /// Declared as an int, so a totalNum missing from the reply deserializes to 0.
        /// </summary>
        public int totalNum { get; set; }
    }
    public class GeometricDrawingBoardList
    {
        public string boardId { get; set; }
        public string boardCode { get; set; }
        public string boardName { get; set; }
        public string coursehourId { get; set; }
        public string coursehourName { get; set; }
        /// <summary>
        /// An ObservableCollection, so bound views update when images are added to or removed from
        /// a board; the other board fields, including isAllowDownload and versionNum, are plain
        /// strings.
        /// </summary>
        public ObservableCollection<GeometricImageList> geometricImageList { get; set; }
        public string preparelogId { get; set; }
        public string preparelogName { get; set; }
        public string schoolSection { get; set; }
        public string subjectId { get; set; }
        public string gradeId { get; set; }
        public string termId { get; set; }
        public string creatorId { get; set; }
        public string shareRange { get; set; }
        public string versionNum { get; set; }
        public string isAllowDownload { get; set; }

    }
}
