/*
 * Response model for addPreparelogInfo that also implements the offline and sync response
 * interfaces. When the call is answered offline, OfflineResp takes the locally generated ids,
 * keeps the last one as prepareId and stores the whole list as BeforeSyncIdList. AfterSyncIdList
 * and ResourceCodeList share one list that is created on the first read of either and holds
 * prepareId as it was at that moment. SubContent always reports PptPreLog, whatever type the
 * request had.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.PrepareLog.Converters;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.Teach.GetBookHotList;
using MelroRex.LaunchUtils;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.PrepareLog.AddPreparelogInfo
{
    [Portal(ProtalName = "addPreparelogInfo")]
    public class AddPreparelogInfoResp : IRespBase,IOfflineResp,ISyncResp
    {
        public string prepareId { get; set; }

        public string createTime { get; set; }

        public CourseHour courseHour { get; set; }

        public ServerResult serverResult { get; set; }
        private List<string> _afterSyncIdList;
        /// <summary>
        /// Each pass overwrites prepareId, so only the last id survives: for ["a", "b"] prepareId
        /// ends as "b". An empty list leaves prepareId as it was but still sets BeforeSyncIdList to
        /// that empty list.
        /// </summary>
        public void OfflineResp(List<string> idList)
        {
            foreach (var item in idList)
            {
                prepareId = item;
            }
            BeforeSyncIdList = idList;
        }

        public List<string> BeforeSyncIdList { get; private set; }

        /// <summary>
        /// The list is built once from prepareId; later changes to prepareId do not reach it. It is
        /// the same instance that ResourceCodeList returns, so an edit made through one property
        /// shows in the other.
        /// </summary>
        public List<string> AfterSyncIdList => _afterSyncIdList ?? (_afterSyncIdList = new List<string> { prepareId });

        /// <summary>
        /// Shares _afterSyncIdList with AfterSyncIdList; whichever property is read first creates
        /// the list.
        /// </summary>
        public List<string> ResourceCodeList => _afterSyncIdList ?? (_afterSyncIdList = new List<string> { prepareId });

        public string SubContent
        {
            get
            {
                return EnumUtils.EnumToString(SubContentTypeEnum.PptPreLog);
            }
        }
    }

    public class CourseHour
    {
        public string courseHourId { get; set; }

        public string courseHourName { get; set; }

        public string subjectId { get; set; }

        public string subjectName { get; set; }

        public string sectionId { get; set; }

        public string sectionName { get; set; }

        public string gradeId { get; set; }

        public string gradeName { get; set; }

        public string termId { get; set; }

        public string termName { get; set; }

        public string bookId { get; set; }

        public string bookName { get; set; }

        public string catalogId { get; set; }

        public string catalogName { get; set; }

        public string createUserId { get; set; }

        public string createUserName { get; set; }

        public string lastModifyTime { get; set; }
    }
}
