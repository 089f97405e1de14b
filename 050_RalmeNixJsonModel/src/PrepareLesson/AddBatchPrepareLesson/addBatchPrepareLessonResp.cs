/*
 * Response for the addBatchPrepareLesson portal, which can also be filled locally from a list of
 * ids. OfflineResp builds prepareLessonList with one PrepareLessonBase per id and records the ids
 * as BeforeSyncIdList. On first read, AfterSyncIdList and ResourceCodeList are each built from the
 * entries' prepareLessonId values and then cached.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.PrepareLesson.AddBatchPrepareLesson
{
    /// <summary>
    /// 添加备课出题
    /// </summary>
    [Portal(ProtalName = "addBatchPrepareLesson")]
    public class addBatchPrepareLessonResp : IOfflineResp, IRespBase, ISyncResp
    {
        /// <summary>
        /// 预习列表
        /// </summary>
        public List<PrepareLessonBase> prepareLessonList { get; set; }

        public ServerResult serverResult { get; set; }




        /// <summary>
        /// Each id becomes an entry whose only set field is prepareLessonId, in input order; for
        /// ids ["a","b"] the list holds two entries, a then b. idList itself, not a copy, becomes
        /// BeforeSyncIdList, and a null idList throws in the foreach.
        /// </summary>
        public void OfflineResp(List<string> idList)
        {
            // Replaces any earlier list, so a second call keeps only the second set of ids.
            prepareLessonList = new List<PrepareLessonBase>();
            foreach (var item in idList)
            {
                prepareLessonList.Add(new PrepareLessonBase() { prepareLessonId = item });
            }
            BeforeSyncIdList = idList;
        }

        public List<string> BeforeSyncIdList { get; private set; }


        
        private List<string> _afterSyncIdList;

        public List<string> AfterSyncIdList
        {
            get
            {
                // Built once, from whatever prepareLessonList holds at the first read: later
                // changes to the list are not reflected, and a null list at that moment caches an
                // empty list.
                if (_afterSyncIdList == null)
                {
                    _afterSyncIdList = new List<string>();
                    if (prepareLessonList != null)
                    {
                        foreach (var item in prepareLessonList)
                        {
                            _afterSyncIdList.Add(item.prepareLessonId);
                        }
                    }
                }
                return _afterSyncIdList;
            }
        }



        private List<string> _resourceCodeList;
        public List<string> ResourceCodeList
        {
            get
            {
                // Filled the same way as AfterSyncIdList, from prepareLessonId rather than any
                // separate code field, and likewise fixed after the first read.
                if (_resourceCodeList == null)
                {
                    _resourceCodeList = new List<string>();
                    if (prepareLessonList != null)
                    {
                        foreach (var item in prepareLessonList)
                        {
                            _resourceCodeList.Add(item.prepareLessonId);
                        }
                    }
                }
                return _resourceCodeList;
            }
        }

        /// <summary>
        /// Always the PreLesson member's string form as produced by EnumToString.
        /// </summary>
        public string SubContent { get { return RalmeNix.JsonModel.Public.Enum.SubContentTypeEnum.PreLesson.EnumToString(); } }
    }
}
