/*
 * Response for editBatchPrepareLesson that can also be filled locally. OfflineResp stores the
 * given ids as both prepareLessonIdList and BeforeSyncIdList, and AfterSyncIdList simply returns
 * prepareLessonIdList. Until prepareLessonIdList is replaced, both sync lists are the same list.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.PrepareLesson.EditBatchPrepareLesson
{
    /// <summary>
    /// 编辑备课出题
    /// </summary>
    [Portal(ProtalName = "editBatchPrepareLesson")]
    public class editBatchPrepareLessonResp : IRespBase, IOfflineResp, ISyncResp
    {
        public ServerResult serverResult { get; set; }

        public List<string> prepareLessonIdList { get; set; }




        public void OfflineResp(List<string> idList)
        {
            // The same reference is assigned to both properties rather than copies, so later
            // changes to idList show through both.
            prepareLessonIdList = idList;
            BeforeSyncIdList = idList;
        }

        public List<string> BeforeSyncIdList { get; private set; }

        public List<string> AfterSyncIdList
        {
            get
            {
                return prepareLessonIdList;
            }
        }

        public List<string> ResourceCodeList { get; private set; }

        public string SubContent { get { return RalmeNix.JsonModel.Public.Enum.SubContentTypeEnum.PreLesson.EnumToString(); } }
    }
}
