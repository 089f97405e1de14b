/*
 * Keeps a process-wide table of waiting, retrying, failed and completed sync tasks for locally
 * cached request types, and turns it into the grouped list shown to the caller. AddSyncTask,
 * MarkSynced and RemoveSyncTask update the table under its SyncRoot lock, and IsFailed queries it.
 * All three skip any task whose request type maps to a non-LOCAL cache type. GetSyncList snapshots
 * the table and groups child tasks under the parent whose old JSON mentions their ids. It lists
 * leftovers on their own, merges lesson-like entries that share a resource id, and passes the
 * result to the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RalmeNix.BusinessFramework.Core;
using MelroRex.LaunchUtils;
using AddinService.Model.BusinessFramework;
using RalmeNix.JsonModel;
using AddinService.Interface.BusinessFramework;
using RalmeNix.JsonModel.Cache.GetSyncList;
using AddinService.Model.BusinessModel;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Public.Enum;
using AddinService.Message;
using RalmeNix.BusinessFramework.BaseBusiness;
using AddinService.Enum;


namespace RalmeNix.BusinessFramework.Services
{
    class SyncListService : ISyncList
    {
        /// <summary>
        /// Static, so every SyncListService instance and the internal static methods share one
        /// table keyed by SyncTask.GetKey; a task with the same key replaces the earlier entry.
        /// Every read and write locks SyncRoot.
        /// </summary>
        private static Hashtable SyncList = new Hashtable();

        /// <summary>
        /// Marker that MergePrepareLog writes into Work.ResourceId to flag a SyncWork for removal
        /// after the pairwise pass; it is compared as a resource id, so a real id with this text
        /// would be treated the same way.
        /// </summary>
        private const string DeleteMarked = "DeleteMarked";

        /// <summary>
        /// True if any entry with this BeforeSyncId is in Failed or Retry state; Waiting and
        /// Completed entries, or an id with no entry, give false. Values that are not a SyncItem
        /// are skipped.
        /// </summary>
        internal static bool IsFailed(string beforeId)
        {
            lock (SyncList.SyncRoot)
            {
                foreach (DictionaryEntry deSyncTask in SyncList)
                {
                    
                    SyncItem syncItem = deSyncTask.Value as SyncItem;
                    if (syncItem != null)
                    {
                        if (syncItem.SyncTask.BeforeSyncId == beforeId && (syncItem.State == SyncState.Failed || syncItem.State == SyncState.Retry))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        internal static void AddSyncTask(SyncTask syncTask)
        {
            // If Type.GetType returns null, the cache check is skipped and the task is recorded; a
            // resolved type is recorded only when its portal info has cache type LOCAL.
            Type t = Type.GetType(syncTask.ReqModeType);
            if (t != null)
            {
                ProtalInfo portalInfo = BusinessCore.ReqTypes[t];
                if (portalInfo.CacheType != RalmeNix.JsonModel.Enum.CacheType.LOCAL)
                {
                    return;
                }
            }
            lock (SyncList.SyncRoot)
            {
                string key = SyncTask.GetKey(syncTask);
                SyncItem si = new SyncItem() { SyncTask = syncTask };
                // RetryTimes picks the state: above 5 is Failed, 1 to 5 is Retry, 0 or below is
                // Waiting. For example 3 gives Retry and 6 gives Failed; both send MSG_SYNC_FAILD,
                // while Waiting sends nothing.
                if (syncTask.RetryTimes > 5)
                {
                    si.State = SyncState.Failed;
                    RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_SYNC_FAILD);
                }
                else if (syncTask.RetryTimes > 0)
                {
                    si.State = SyncState.Retry;
                    RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_SYNC_FAILD);
                }
                else
                {
                    si.State = SyncState.Waiting;  
                }
                // Add or overwrite, so a re-added task's state reflects only its latest
                // RetryTimes.
                if (!SyncList.ContainsKey(key))
                {
                    SyncList.Add(key, si);
                }
                else
                {
                    SyncList[key] = si;
                }


            }
        }

        internal static void RemoveSyncTask(SyncTask syncTask)
        {
            // Same LOCAL filter as AddSyncTask, so a task that was never added is not looked up
            // here.
            Type t = Type.GetType(syncTask.ReqModeType);
            if (t != null)
            {
                ProtalInfo portalInfo = BusinessCore.ReqTypes[t];
                if (portalInfo.CacheType != RalmeNix.JsonModel.Enum.CacheType.LOCAL)
                {
                    return;
                }
            }
            lock (SyncList.SyncRoot)
            {
                string key = SyncTask.GetKey(syncTask);
                
                // A missing key is not an error: it is logged at Info level and the table is left
                // unchanged.
                if (!SyncList.ContainsKey(key))
                {
                    MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Info, "RemoveSyncTask failed", "", "");
                    return;
                }
                SyncList.Remove(key);
              

            }
        }

        /// <summary>
        /// Stores the task as Completed instead of deleting it, so it still shows in GetSyncList
        /// until RemoveSyncTask drops it. The item is built before the lock; only the table update
        /// is locked.
        /// </summary>
        internal static void MarkSynced(SyncTask syncTask)
        {
            Type t = Type.GetType(syncTask.ReqModeType);
            if (t != null)
            {
                ProtalInfo portalInfo = BusinessCore.ReqTypes[t];
                if (portalInfo.CacheType != RalmeNix.JsonModel.Enum.CacheType.LOCAL)
                {
                    return;
                }
            }
            string key = SyncTask.GetKey(syncTask);
            SyncItem si = new SyncItem() { SyncTask = syncTask, State = SyncState.Completed };
            lock (SyncList.SyncRoot)
            {
                if (!SyncList.ContainsKey(key))
                {
                    SyncList.Add(key, si);
                }
                else
                {
                    SyncList[key] = si;
                }
            }
        }
  

        /// <summary>
        /// Runs its work inside AsyncInvokeUtils.Invoke and always reports true to the callback. If
        /// callback is null the list is still built under the lock, but MergePrepareLog is not run
        /// and the result is dropped.
        /// </summary>
        public void GetSyncList(RalmeNix.JsonModel.Cache.GetSyncList.GetSyncListReq req, Action<bool, RalmeNix.JsonModel.Cache.GetSyncList.GetSyncListResp> callback)
        {
            AsyncInvokeUtils.Invoke(() => 
            {
                GetSyncListResp resp = new GetSyncListResp() { SyncList = new List<SyncWork>() };
                lock (SyncList.SyncRoot)
                {
                    // Snapshot copy: later passes delete keys from syncListFilter to find
                    // ungrouped tasks, and that must not touch the shared SyncList.
                    Hashtable syncListFilter = new Hashtable();
                    foreach (DictionaryEntry deSyncTask in SyncList)
                    {
                        syncListFilter.Add(deSyncTask.Key, deSyncTask.Value);
                    }
                    // Maps each parent key to the keys of its child items. Each parent becomes one
                    // SyncWork with its children listed under Tasks.
                    Hashtable hashParentRelation = FindParentRelation(syncListFilter);
                    foreach (DictionaryEntry deParentRelation in hashParentRelation)
                    {
                        SyncWork work = new SyncWork();
                        string key = deParentRelation.Key as string;
                        work.Tasks = new ObservableCollection<WorkTasks>();
                        // Parent keys come from the same snapshot, so the parent's own task
                        // becomes Work.
                        SyncItem si = syncListFilter[key] as SyncItem;
                        if (si != null)
                        {
                            work.Work = SyncItemToWorkTask(si);
                        }
                        List<string> ls = deParentRelation.Value as List<string>;
                        if (ls != null)
                        {
                            foreach (string id in ls)
                            {
                                // Each child key listed for this parent becomes one task under it;
                                // a child listed under several parents appears under each of them.
                                SyncItem sic = syncListFilter[id] as SyncItem;
                                WorkTasks tasks = SyncItemToWorkTask(sic);
                                work.Tasks.Add(tasks);
                            }

                        }
                        resp.SyncList.Add(work);
                    }
                   
                    // Removal waits until every group is built, because a key removed early would
                    // make later lookups miss items that belong to more than one group. Removing
                    // an absent key from a Hashtable does nothing, so repeated keys are harmless.
                    foreach (DictionaryEntry deParentRelation in hashParentRelation)
                    {
                        string key = deParentRelation.Key as string;
                        List<string> ls = deParentRelation.Value as List<string>;

                        if (key != null)
                        {
                            syncListFilter.Remove(key);
                        }
                        if (ls != null)
                        {
                            foreach (string id in ls)
                            {

                                syncListFilter.Remove(id);

                            }

                        }
                    }


                    // What remains was neither parent nor child; each becomes a SyncWork holding
                    // only its own Work, with no Tasks assigned here, which is why MergePrepareLog
                    // checks Tasks for null.
                    foreach (DictionaryEntry deSyncListFilter in syncListFilter)
                    {
                        SyncItem si = deSyncListFilter.Value as SyncItem;
                        SyncWork work = new SyncWork()
                        {
                            Work = SyncItemToWorkTask(si)
                        };
                        resp.SyncList.Add(work);
                    }


                }
                // MergePrepareLog runs outside the lock because it only works on resp.
                if (callback != null)
                {
                    MergePrepareLog(resp);
                    callback(true, resp);
                }
            }
            );

        }

        /// <summary>
        /// PRE_FLIGHT and POST_FLIGHT are shown as LESSON, so MergePrepareLog later treats them as
        /// lesson entries; TaskType still uses the unmapped value through GetTaskType.
        /// </summary>
        private WorkTasks SyncItemToWorkTask(SyncItem syncItem)
        {
            string subContentType = syncItem.SyncTask.SubContentType;
            if (subContentType == EnumUtils.EnumToString(SubContentTypeEnum.PRE_FLIGHT) || subContentType == EnumUtils.EnumToString(SubContentTypeEnum.POST_FLIGHT))
            {
                subContentType = EnumUtils.EnumToString(SubContentTypeEnum.LESSON);
           }
            // Tips stays empty when the request type cannot be resolved or its operate type is not
            // CREATE, Delete or SAVE; otherwise it is the Chinese or English word for the
            // operation.
            Type t = Type.GetType(syncItem.SyncTask.ReqModeType);
            string tips = string.Empty;
            if (t != null)
            {
                AddinService.Model.BusinessFramework.ProtalInfo portalInfo = BusinessCore.ReqTypes[t];
                if (portalInfo.OperateType == ResourceOperateType.CREATE)
                {
                    if (LanguageBiz.LanguageType == LanguageType.zh_CN)
                    {
                        tips = "新建";
                    }
                    else
                    {
                        tips = "New";
                    }
                }
                else if (portalInfo.OperateType == ResourceOperateType.Delete)
                {
                    if (LanguageBiz.LanguageType == LanguageType.zh_CN)
                    {
                        tips = "删除";
                    }
                    else
                    {
                        tips = "Delete";
                    }
                }
                else if (portalInfo.OperateType == ResourceOperateType.SAVE)
                {
                    if (LanguageBiz.LanguageType == LanguageType.zh_CN)
                    {
                        tips = "修改";
                    }
                    else
                    {
                        tips = "Modify";
                    }
                }

            }
            // ResourceId carries BeforeSyncId, which MergePrepareLog compares to find entries for
            // the same resource. SyncStatus holds the Chinese or English enum text by current
            // language, and MergePrepareLog compares against the text for that language.
            WorkTasks  work= new WorkTasks()
            {
                ModifyTime =syncItem.SyncTask.ReqTimeStamp.ToString("yyyy-MM-dd-HH:mm"),
                SyncStatus = LanguageBiz.LanguageType==LanguageType.zh_CN?   EnumUtils.EnumToString(syncItem.State):EnumUtils.EnumToEnglishString(syncItem.State),
                SubContentType =subContentType,
                Format = syncItem.SyncTask.Extension,
                TaskName = syncItem.SyncTask.ResourceName,
                TaskType = GetTaskType(syncItem),
                ResourceId = syncItem.SyncTask.BeforeSyncId,
                Tips =tips
            };
            return work;
        }

        /// <summary>
        /// Maps the original SubContentType to a localized category label by testing each known
        /// type in turn; PRE_FLIGHT, POST_FLIGHT, LESSON, LIVE, VIGOR and VIDEOREVIEW all give the
        /// courseware label. Any other type returns the task's Extension as is.
        /// </summary>
        private string GetTaskType(SyncItem syncItem)
        {
            string subContentType = syncItem.SyncTask.SubContentType;
            string extension = syncItem.SyncTask.Extension;
            if (subContentType == EnumUtils.EnumToString(SubContentTypeEnum.PRE_FLIGHT))
            {
                if (LanguageBiz.LanguageType == LanguageType.zh_CN)
                {
                    return "课件";
                }
                else
                {
                    return "Courseware";
                }
            }
            if (subContentType == EnumUtils.EnumToString(SubContentTypeEnum.POST_FLIGHT))
            {
                if (LanguageBiz.LanguageType == LanguageType.zh_CN)
                {
                    return "课件";
                }
                else
                {
                    return "Courseware";
                }
            }
            if (subContentType == EnumUtils.EnumToString(SubContentTypeEnum.LESSON) || subContentType == EnumUtils.EnumToString(SubContentTypeEnum.LIVE)
                || subContentType == EnumUtils.EnumToString(SubContentTypeEnum.VIGOR) || subContentType == EnumUtils.EnumToString(SubContentTypeEnum.VIDEOREVIEW) )
            {
                if (LanguageBiz.LanguageType == LanguageType.zh_CN)
                {
                    return "课件";
                }
                else
                {
                    return "Courseware";
                }
            }
            if (subContentType == EnumUtils.EnumToString(SubContentTypeEnum.FILE))
            {
                if (LanguageBiz.LanguageType == LanguageType.zh_CN)
                {
                    return "公式";
                }
                else
                {
                    return "Formula";
                }
            }
            if (subContentType == EnumUtils.EnumToString(SubContentTypeEnum.Game))
            {
                if (LanguageBiz.LanguageType == LanguageType.zh_CN)
                {
                    return "游戏练习";
                }
                else
                {
                    return "Game Exercise";
                }
            }
            if (subContentType == EnumUtils.EnumToString(SubContentTypeEnum.GeoPanel))
            {
                if (LanguageBiz.LanguageType == LanguageType.zh_CN)
                {
                    return "几何画板";
                }
                else
                {
                    return "GeoPanel";
                }
            }
            if (subContentType == EnumUtils.EnumToString(SubContentTypeEnum.MindMap))
            {
                if (LanguageBiz.LanguageType == LanguageType.zh_CN)
                {
                    return "思维导图";
                }
                else
                {
                    return "MindMap";
                }
            }
            if (subContentType == EnumUtils.EnumToString(SubContentTypeEnum.NETWORKRESOURCE))
            {
                if (LanguageBiz.LanguageType == LanguageType.zh_CN)
                {
                    return "网络资源";
                }
                else
                {
                    return "Network Resources";
                }
            }
            if (subContentType == EnumUtils.EnumToString(SubContentTypeEnum.NATIVERESOURCE))
            {
                if (LanguageBiz.LanguageType == LanguageType.zh_CN)
                {
                    return "预习";
                }
                else
                {
                    return "Preview";
                }
            }
            if (subContentType == EnumUtils.EnumToString(SubContentTypeEnum.Question))
            {
                if (LanguageBiz.LanguageType == LanguageType.zh_CN)
                {
                    return "试题";
                }
                else
                {
                    return "Question";
                }
            }
            if (subContentType == EnumUtils.EnumToString(SubContentTypeEnum.LESSONPLAN))
            {
                if (LanguageBiz.LanguageType == LanguageType.zh_CN)
                {
                    return "教案";
                }
                else
                {
                    return "Lesson Plan";
                }
            }
            if (subContentType == EnumUtils.EnumToString(SubContentTypeEnum.EXERCISE))
            {
                if (LanguageBiz.LanguageType == LanguageType.zh_CN)
                {
                    return "试卷";
                }
                else
                {
                    return "Paper";
                }
            }
            if (subContentType == EnumUtils.EnumToString(SubContentTypeEnum.DISCUSSION))
            {
                if (LanguageBiz.LanguageType == LanguageType.zh_CN)
                {
                    return "分组研讨";
                }
                else
                {
                    return "Discussion";
                }
            }
            if (subContentType == EnumUtils.EnumToString(SubContentTypeEnum.Vote))
            {
                if (LanguageBiz.LanguageType == LanguageType.zh_CN)
                {
                    return "投票";
                }
                else
                {
                    return "Vote";
                }
            }
            if (subContentType == EnumUtils.EnumToString(SubContentTypeEnum.TEACHMATERIAL))
            {
                if (LanguageBiz.LanguageType == LanguageType.zh_CN)
                {
                    return "教材";
                }
                else
                {
                    return "Books";
                }
            }
            return extension;
        }

        /// <summary>
        /// Checks Work.SubContentType, which SyncItemToWorkTask has already mapped, so converted
        /// PRE_FLIGHT and POST_FLIGHT entries pass here as LESSON.
        /// </summary>
        private bool IsPrepareLog(SyncWork syncItem)
        {
            string subContentType = syncItem.Work.SubContentType;
            if (subContentType == EnumUtils.EnumToString(SubContentTypeEnum.LESSON) || subContentType == EnumUtils.EnumToString(SubContentTypeEnum.LIVE)
               || subContentType == EnumUtils.EnumToString(SubContentTypeEnum.VIGOR) || subContentType == EnumUtils.EnumToString(SubContentTypeEnum.VIDEOREVIEW))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// MergePrepareLog merges a pair only when both entries pass this test.
        /// </summary>
        private bool IsPrepareLogRelation(SyncWork syncItem)
        {
            string subContentType = syncItem.Work.SubContentType;
            if ((subContentType == EnumUtils.EnumToString(SubContentTypeEnum.PRE_FLIGHT)) || (subContentType == EnumUtils.EnumToString(SubContentTypeEnum.POST_FLIGHT)) || IsPrepareLog(syncItem))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a table from parent key to child keys. For each ordered pair (item, watitem),
        /// item becomes a child of watitem when MayAddtion allows item, the two types differ, and
        /// one comma-separated part of item's BeforeSyncId is a substring of watitem's OldJson. The
        /// pair loop is quadratic in the number of tasks.
        /// </summary>
        private Hashtable FindParentRelation(Hashtable syncList)
        {
            Hashtable hash = new Hashtable();

            foreach (DictionaryEntry de in syncList)
            {
                SyncItem item = de.Value as SyncItem;
                foreach (DictionaryEntry value in syncList)
                {
                    SyncItem watitem = value.Value as SyncItem;
                    if (!MayAddtion(item))
                    {
                        continue;
                    }
                    if (item.SyncTask.SubContentType == watitem.SyncTask.SubContentType)
                    {
                        continue;
                    }
                    // A child key is added once per matching id, so BeforeSyncId "a,b" against an
                    // OldJson containing both "a" and "b" lists that child twice under the parent.
                    string[] beforeids = item.SyncTask.BeforeSyncId.Split(',');
                    foreach (string id in beforeids)
                    {
                        // OldJson is tested before Contains so a parent without OldJson is skipped
                        // without calling Contains on it.
                        if (string.IsNullOrEmpty(watitem.SyncTask.OldJson))
                        {
                            continue;
                        }
                        if (!watitem.SyncTask.OldJson.Contains(id))
                        {
                            continue;
                        }

                        // An empty part, as from "a,,b", would match any OldJson through Contains,
                        // so it is dropped here.
                        if (string.IsNullOrEmpty(id))
                        {
                            continue;
                        }
                        if (!hash.ContainsKey(value.Key))
                        {
                            List<string> ls = new List<string>();

                            ls.Add(de.Key as string);

                            hash.Add(value.Key, ls);

                        }
                        else
                        {
                            List <string> sl = hash[value.Key] as List<string>;
                            if (sl != null)
                            {
                                sl.Add(de.Key as string);
                            }
                        }
                    }
                }
            }
            return hash;
        }

        /// <summary>
        /// Returns false for PRE_FLIGHT, VIGOR, LESSON, LIVE, VIDEOREVIEW, LESSONPLAN and
        /// POST_FLIGHT, so these never become children in FindParentRelation; the parent side has
        /// no type limit.
        /// </summary>
        private bool MayAddtion(SyncItem syncItem)
        {
            if (syncItem.SyncTask.SubContentType == EnumUtils.EnumToString(SubContentTypeEnum.PRE_FLIGHT) || 
                syncItem.SyncTask.SubContentType == EnumUtils.EnumToString(SubContentTypeEnum.VIGOR) ||
                syncItem.SyncTask.SubContentType == EnumUtils.EnumToString(SubContentTypeEnum.LESSON) ||
                syncItem.SyncTask.SubContentType == EnumUtils.EnumToString(SubContentTypeEnum.LIVE) ||
                syncItem.SyncTask.SubContentType == EnumUtils.EnumToString(SubContentTypeEnum.VIDEOREVIEW) ||
                syncItem.SyncTask.SubContentType == EnumUtils.EnumToString(SubContentTypeEnum.LESSONPLAN) ||
                syncItem.SyncTask.SubContentType == EnumUtils.EnumToString(SubContentTypeEnum.POST_FLIGHT)
                )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// For each pair i &lt; j where both pass IsPrepareLogRelation and share a ResourceId, j's
        /// tasks are appended to i, a Failed or Retry status on j replaces i's status, and j is
        /// marked for removal. Example: a Completed LESSON entry at index 0 and a Failed PRE_FLIGHT
        /// entry at index 2 for resource r1 end as one entry at index 0 showing Failed with both
        /// task lists.
        /// </summary>
        private void MergePrepareLog(GetSyncListResp resp)
        {
            if (resp != null && resp.SyncList != null)
            {
                for (int i = 0; i < resp.SyncList.Count; i++)
                {
                    for (int j = i + 1; j < resp.SyncList.Count; j++)
                    {

                        if (IsPrepareLogRelation(resp.SyncList[j]) && IsPrepareLogRelation(resp.SyncList[i]))
                        {
                            if (resp.SyncList[i].Work.ResourceId == resp.SyncList[j].Work.ResourceId)
                            {

                                // An entry already folded into an earlier one is skipped, so it is
                                // neither merged twice nor made to absorb later entries.
                                if (resp.SyncList[i].Work.ResourceId == DeleteMarked || resp.SyncList[j].Work.ResourceId == DeleteMarked)
                                {
                                    continue;
                                }

                                // Status is compared as text in the current language, matching how
                                // SyncItemToWorkTask wrote it; under a language other than zh_CN
                                // and en_US nothing is copied. A failing status already on i is
                                // never overwritten by a non-failing one from j.
                                if ((resp.SyncList[j].Work.SyncStatus == EnumUtils.EnumToString(SyncState.Failed) || resp.SyncList[j].Work.SyncStatus == EnumUtils.EnumToString(SyncState.Retry)) && LanguageBiz.LanguageType == LanguageType.zh_CN
                                    ||(resp.SyncList[j].Work.SyncStatus == EnumUtils.EnumToEnglishString(SyncState.Failed) || resp.SyncList[j].Work.SyncStatus == EnumUtils.EnumToEnglishString(SyncState.Retry)) && LanguageBiz.LanguageType == LanguageType.en_US )
                                {
                                    resp.SyncList[i].Work.SyncStatus = resp.SyncList[j].Work.SyncStatus;
                                }

                                ObservableCollection<WorkTasks> jTaskTable = resp.SyncList[j].Tasks;
                                if (jTaskTable != null)
                                {
                                    if (resp.SyncList[i].Tasks == null)
                                    {
                                        resp.SyncList[i].Tasks = new System.Collections.ObjectModel.ObservableCollection<WorkTasks>();
                                    }
                                    resp.SyncList[i].Tasks.AddRange(jTaskTable);
                                }
                                // Marking rather than removing keeps indices stable while the
                                // loops over resp.SyncList are still running.
                                resp.SyncList[j].Work.ResourceId = DeleteMarked;

                            }
                        }
                    }
                }
            }
            if (resp != null && resp.SyncList != null)
            {
                // Walking backwards means RemoveAt never shifts an index not yet visited.
                for (int i = resp.SyncList.Count - 1; i >= 0; i--)
                {
                    if (resp.SyncList[i].Work.ResourceId == DeleteMarked)
                    {
                        resp.SyncList.RemoveAt(i);
                    }
                }


            }
        }


    }

    /// <summary>
    /// Pairs a SyncTask with its current SyncState as stored in SyncList.
    /// </summary>
    class SyncItem
    {
        internal SyncTask SyncTask { set; get; }

        internal SyncState State { set; get; }


    }
}
