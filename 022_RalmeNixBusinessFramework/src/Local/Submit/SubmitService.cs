/*
 * Runs a background upload queue that sends locally made changes to the server once the client is
 * online. Tasks come in through Enqueue or are restored from storage by LoadData. Each task is
 * saved, held in a first-in-first-out list and taken one at a time by a worker thread, which
 * rewrites local ids and file paths in the request JSON before sending it. OnSyncComplete deletes
 * the stored row and re-queues failures; on success for resource-cache requests it stores the
 * server ids and records old-to-new id relations. Those relations are kept both in memory and in
 * storage and are applied to later tasks, so a task that refers to a resource created by an
 * earlier task is sent with the server id.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using AddinService.Enum;
using AddinService.Interface.BusinessFramework;
using AddinService.Message;
using AddinService.Model.BusinessFramework;
using AddinService.Model.BusinessModel;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessFramework.Core;
using RalmeNix.BusinessFramework.Local.Cache.Internal;
using RalmeNix.BusinessFramework.Remote;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.BusinessFramework.Services;
using RalmeNix.Core;
using RalmeNix.DBCommon.BuninessQueue;
using RalmeNix.DBCommon.Resource;
using RalmeNix.JsonModel.Book.GetBookAllPage;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.PrepareLog.GetPreparelogDetailInfo;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;

#endregion

namespace RalmeNix.BusinessFramework.Local.Submit
{
	/// <summary>
	/// </summary>
	internal class SubmitService : ISubmitService, IDisposable
	{
		#region Fields

		/// <summary>
		///     静态实例
		/// </summary>
		private static SubmitService _instance;

		/// <summary>
		///     服务启动线程对象
		/// </summary>
		private Thread _thread;

		/// <summary>
		///     启动控制标志
		/// </summary>
		private volatile bool _started;

		/// <summary>
		///     触发同步数据条目入队时 同步线程的通知
		/// </summary>
		private readonly EventWaitHandle _onLineEvent;

		/// <summary>
		/// Signalled by Enqueue after a task is queued and by Stop; the worker waits on it when the
		/// queue is empty. Being auto-reset, a signal given while the worker is busy is kept and
		/// releases the next wait at once.
		/// </summary>
		private readonly EventWaitHandle _enQueueEvent;

		/// <summary>
		///     业务队列，条目类型：<see cref="SyncTask" />
		/// </summary>
		private readonly ArrayList _businessQueue;

		/// <summary>
		///     上下行线程
		/// </summary>
		private readonly HttpTransceiver _remoteTransceiver;

		/// <summary>
		///     参考资源对照表
		/// </summary>
		private readonly Hashtable _resourceIdRelations;

		/// <summary>
		///     资源对照表
		/// </summary>
		private readonly Hashtable _upLoadTable;

		/// <summary>
		///     当前同步未完成
		/// </summary>
		private const string UnSync = "UNSYNC";

		/// <summary>
		///     同步任务最大重试次数
		/// </summary>
		internal const int MaxRetryTime = 5;

		/// <summary>
		/// Guards Dispose so that a second call does nothing.
		/// </summary>
		private bool _disposed;

		#endregion

		#region Property

		/// <summary>
		///     本服务实例的静态构建属性
		/// </summary>
		internal static SubmitService Instance => _instance ?? (_instance = new SubmitService());

		#endregion

		#region Constructor

		/// <summary>
		///     默认构造函数
		/// </summary>
		private SubmitService()
		{
			// Subscribes to run-type changes so that RunTypeChanged can wake a worker parked while
			// offline; Dispose removes this registration.
			CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<RunType>(
				SystemMsg.MSG_RUNTYPE_CHANGED, RunTypeChanged, this);

			// Every access to the queue locks its SyncRoot, because callers of Enqueue change it
			// while the worker thread reads it.
			_businessQueue = new ArrayList();
			// Both events are auto-reset: each Set releases one wait and then clears itself.
			_onLineEvent = new AutoResetEvent(false);
			_enQueueEvent = new AutoResetEvent(false);
			_remoteTransceiver = new HttpTransceiver();
			_resourceIdRelations = new Hashtable();
			_upLoadTable = new Hashtable();

			// Runs last because it fills the queue and relation table created above.
			LoadData();
		}

		#endregion

		#region Method

		/// <summary>
		///     启动上行任务
		/// </summary>
		public void Start()
		{
			Start(true);
		}

		/// <summary>
		///     将一条上传任务添加到同步队列
		/// </summary>
		/// <param name="business"></param>
		/// <param name="isRetry"></param>
		public void Enqueue(SyncTask business, bool isRetry = false)
		{
			var key = SyncTask.GetKey(business);
			// A retry gives way to a newer task with the same key that is already queued. Its own
			// row was deleted when it completed, and saving it would replace the newer task's row.
			if (isRetry && FindKey(key) != -1) return;
			var businessAccess = new BusinessAccess();
			var queueNo = businessAccess.AddBusiness(business);

			// The task has already been saved by AddBusiness, but over the limit it is only handed
			// to SyncListService and is not queued. With MaxRetryTime 5, a RetryTimes of 5 is
			// still queued and 6 is not.
			if (business.RetryTimes > MaxRetryTime)
			{
				SyncListService.AddSyncTask(business);
				return;
			}

			// OnSyncComplete deletes by this number, so a retried task carries the number of its
			// newest stored row.
			business.QueueNo = queueNo;

			// FindKey takes this same lock again; C# locks are re-entrant, so this does not block.
			lock (_businessQueue.SyncRoot)
			{
				var index = FindKey(key);
				// A new key is appended at the tail; an existing key is replaced in place, so the
				// newer task keeps the older one's place in line.
				if (index == -1)
				{
					_businessQueue.Add(business);
					if (!isRetry)
					{
						// Only first submissions take the JSON snapshot here, before Sync's
						// filters rewrite ReqJson; retries keep the snapshot they already have.
						business.OldJson = business.ReqJson;

						// Each comma-separated id gets one unsynced-counter increment, matched by
						// one ReduceUnSyncTimers call per id in UpdateResource; for example "a,b"
						// adds one to a and one to b.
						var list = business.BeforeSyncId.Split(',');
						foreach (var item in list)
						{
							new ResourceAccess().AddUnSyncTimers(item, business.SubContentType,
								CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount);
						}
					}
				}
				else
				{
					_businessQueue[index] = business;
				}

				SyncListService.AddSyncTask(business);
			}
			// Wakes the worker if it is waiting for work.
			_enQueueEvent.Set();
		}

		/// <summary>
		///     当前同步队列中的数据是否为空
		/// </summary>
		/// <returns></returns>
		public bool IsSyncCompleted()
		{
			lock (_businessQueue.SyncRoot)
			{
				return _businessQueue.Count <= 0;
			}
		}

		/// <summary>
		///     停止上行任务
		/// </summary>
		public void Stop()
		{
			// The flag is cleared before the signal so the woken worker sees it and leaves its
			// loop. Only the enqueue event is signalled here, and Join waits at most 340
			// milliseconds without reporting whether the thread ended.
			_started = false;
			_enQueueEvent.Set();
			if (_thread != null)
				_thread.Join(340);
		}

		/// <summary>
		///     从同步队列中取出一条<see cref="SyncTask" />。
		/// </summary>
		/// <param name="business"></param>
		/// <returns></returns>
		public bool Dequeue(out SyncTask business)
		{
			var result = false;
			business = null;
			// Always removes index 0, so tasks go out in queue order; a replaced task keeps the
			// position of the one it replaced.
			lock (_businessQueue.SyncRoot)
			{
				if (_businessQueue.Count > 0)
				{
					business = _businessQueue[0] as SyncTask;
					_businessQueue.RemoveAt(0);
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		///     将本地资源id和新资源id的对应关系添加到同步服务队列
		/// </summary>
		/// <param name="item"></param>
		public void Add(IdRelationItem item)
		{
			// The relation is stored first and then cached under its OldResourceId; a second
			// relation for the same old id overwrites the first, so the latest new id wins.
			new ResourceIdRelationAccess().Add(item, CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount);
			lock (_resourceIdRelations.SyncRoot)
			{
				if (!_resourceIdRelations.ContainsKey(item.OldResourceId))
				{
					_resourceIdRelations.Add(item.OldResourceId, item);
				}
				else
				{
					_resourceIdRelations[item.OldResourceId] = item;
				}
			}
		}

		/// <summary>
		///     启动线程
		/// </summary>
		/// <param name="starting"></param>
		protected virtual void Start(bool starting)
		{
			// Prevents a second worker: once _started is set, further calls return. A false
			// argument starts nothing.
			if (_started) return;
			if (starting)
			{
				_started = true;
				_thread = new Thread(ThreadCallback);
				_thread.Start();
			}
		}

		/// <summary>
		///     线程回调函数
		/// </summary>
		private void ThreadCallback()
		{
			while (_started)
			{
				// While offline the worker parks on _onLineEvent; RunTypeChanged or Dispose
				// releases it, and the loop checks _started and the run type again before going
				// on.
				if (CurrentContext.Value.RunType == RunType.Offline)
				{
					_onLineEvent.WaitOne();
					continue;
				}

				SyncTask business;

				if (Dequeue(out business))
				{
					// Only ReqType 0 is sent; a dequeued task of any other type leaves the queue
					// without a call to OnSyncComplete.
					switch (business.ReqType)
					{
						case 0:
							Sync(business);
							break;
					}
				}
				else
				{
					// An empty queue parks the worker until Enqueue or Stop signals.
					_enQueueEvent.WaitOne();
				}
			}
		}

		private void Upload(SyncTask business)
		{
			// Upload tasks do not pass through the queue; FindFileFtp calls this directly and
			// OnUpLoadComplete records the result.
			new UpFileBiz { OnSyncComplete = OnUpLoadComplete }.UpFileSync(business, ServerUriBiz.HttpUploadPath);
		}

		private void OnUpLoadComplete(bool succeeded, string ftpPath, string md5, SyncTask business)
		{
			// On success the returned path is stored on the cache entry for that MD5, which is
			// where FindFileFtp looks for it; a failure changes nothing.
			if (succeeded)
			{
				var service = new CacheFileService();
				var cacheFileInfo = service.GetCacheFileByMd5Code(md5);
				if (cacheFileInfo != null)
				{
					cacheFileInfo.FtpPath = ftpPath;
					service.SaveFileInfo(cacheFileInfo);
				}
			}
		}

		/// <summary>
		///     同步数据
		/// </summary>
		private void Sync(SyncTask business)
		{
			var reqType = Type.GetType(business.ReqModeType);
			var respType = Type.GetType(business.RespModeType);

			// An unresolvable request type ends the attempt without calling OnSyncComplete, so the
			// task is neither re-queued nor deleted from storage here.
			if (reqType == null) return;

			var portalInfo = BusinessCore.ReqTypes[reqType];
			var checkSyncFile = true;
			// Only resource-cache requests are rewritten and checked; other requests are sent as
			// they are.
			if (portalInfo.CacheType == CacheType.ResourceCache)
			{
				// Ids and header fields are rewritten from the relation table before the checks
				// below, so ids that were already synced are not treated as local.
				UpdateReferenceResource(business);
				// A dependency on a failed resource counts as a real failure: the string "failed"
				// is not UnSync, so RetryTimes goes up.
				if (LocalResourceUtils.IsDependResourceFaild(business.ReqJson, IsDependResourceFaild))
				{
					OnSyncComplete(false, "failed", business);
					return;
				}
				// The || short-circuits: if local FTP paths remain, the resource check is skipped.
				// Either failure re-queues with UnSync, which does not raise RetryTimes, so
				// waiting on earlier uploads does not use up retries.
				if (!CheckLocalFtp(business) || !CheckUnSyncedResource(business))
					checkSyncFile = false;
			}
			if (checkSyncFile)
			{
				var httpHelper = new HttpTransceiverHelper();
				var path = httpHelper.GetPortalUri(portalInfo);
				var info = new TransceiverFactor
				{
					Headers = httpHelper.GetHttpHeader(portalInfo, business),
					WebProxy = httpHelper.GetHttpProxy()
				};
				var isUseNetWork = httpHelper.CanLinkToServer;
				// The answer arrives through OnSyncComplete.
				_remoteTransceiver.GetJsonData(business, respType, path, OnSyncComplete, info, isUseNetWork);
			}
			else
			{
				OnSyncComplete(false, UnSync, business);
			}
		}

		/// <summary>
		/// Adapts SyncListService.IsFailed to the callback shape LocalResourceUtils expects; the
		/// out value is always empty.
		/// </summary>
		private bool IsDependResourceFaild(string localResourceId, out string resourceId)
		{
			resourceId = string.Empty;
			return SyncListService.IsFailed(localResourceId);
		}

		/// <summary>
		///     过滤掉本地FTP地址
		/// </summary>
		/// <param name="business"></param>
		/// <returns></returns>
		private bool CheckLocalFtp(SyncTask business)
		{
			var checkSync = true;
			// FilterLocalFtp may upload files through FindFileFtp. ReqJson keeps the paths that
			// were replaced even when the check fails, so a re-queued task starts from the partly
			// rewritten JSON.
			if (LocalFileUtils.ContainLocalFtp(business.ReqJson))
			{
				business.ReqJson = FilterLocalFtp(business.ReqJson);
				if (LocalFileUtils.ContainLocalFtp(business.ReqJson))
				{
					checkSync = false;
				}
			}

			return checkSync;
		}

		/// <summary>
		///     过滤掉未上传的资源
		/// </summary>
		/// <param name="business"></param>
		/// <returns></returns>
		private bool CheckUnSyncedResource(SyncTask business)
		{
			var checkSync = true;

			// Ids are replaced first, then codes; the task passes only if no local reference is
			// left.
			if (LocalResourceUtils.ContainLocalResource(business.ReqJson))
			{
				business.ReqJson = FilterLocalResourceId(business.ReqJson);
				business.ReqJson = FilterLocalResouceCode(business.ReqJson, business);

				if (LocalResourceUtils.ContainLocalResource(business.ReqJson))
				{
					checkSync = false;
				}
			}
			return checkSync;
		}

		/// <summary>
		/// Follows relation chains inside ReqJson. With relations A to B and B to C and JSON
		/// holding A: A becomes B and oldId becomes B; the B-to-C relation then turns B into C;
		/// oldId is set to B again, and the loop ends because B is no longer in the text, leaving
		/// C.
		/// </summary>
		private void UpdateReferenceResource(SyncTask business)
		{
			lock (_resourceIdRelations.SyncRoot)
			{
				foreach (DictionaryEntry de in _resourceIdRelations)
				{
					var relation = de.Value as IdRelationItem;
					if (relation != null)
					{
						var oldId = relation.OldResourceId;
						while (_resourceIdRelations.ContainsKey(oldId) && business.ReqJson.Contains(oldId))
						{
							var nextRelation = _resourceIdRelations[oldId] as IdRelationItem;
							if (nextRelation != null)
							{
								business.ReqJson = business.ReqJson.Replace(nextRelation.OldResourceId,
									nextRelation.NewResourceId);
								oldId = relation.NewResourceId;
							}
						}
					}
				}
			}

			UpdateReqHeader(business);
		}

		/// <summary>
		///     上传完成回调函数
		/// </summary>
		/// <param name="ret"></param>
		/// <param name="resp"></param>
		private void OnSyncComplete(bool ret, object resp, SyncTask business)
		{
			// The stored row is deleted on every outcome; a failed task is saved again by Enqueue
			// under a new queue number.
			new BusinessAccess().Delete(business.QueueNo);

			lock (_businessQueue.SyncRoot)
			{
				// When nothing is queued, the relation table is cleared both in storage and in
				// memory.
				if (_businessQueue.Count <= 0)
				{
					new ResourceIdRelationAccess().Clear(CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount);
					lock (_resourceIdRelations.SyncRoot)
					{
						_resourceIdRelations.Clear();
					}
				}
			}

			if (!ret)
			{
				// A null response or UnSync re-queues without raising RetryTimes; any other
				// failure adds one.
				if (resp != null && resp.ToString() != UnSync) business.RetryTimes++;

				// With isRetry, Enqueue drops the task if a newer one with the same key is queued,
				// and it skips the JSON snapshot and the unsynced counters.
				Enqueue(business, true);

				return;
			}

			// 同步成功后更新资源id
			var reqType = Type.GetType(business.ReqModeType);
			// Only resource-cache requests mark the task synced, update ids and broadcast
			// MSG_REFUSHRESOURCE.
			if (reqType != null &&
				BusinessCore.ReqTypes[reqType].CacheType == CacheType.ResourceCache)
			{
				SyncListService.MarkSynced(business);
				UpdateResource(business, resp);

				CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
					SystemMsg.MSG_REFUSHRESOURCE);
			}
		}

		/// <summary>
		///     上传完成更新本地资源对应表
		/// </summary>
		/// <param name="business"></param>
		/// <param name="resp"></param>
		private void UpdateResource(SyncTask business, object resp)
		{
			// Server ids come back only when the response implements ISyncResp; otherwise this is
			// null.
			var afterSyncRespResp = GetAfterSyncIds(resp);
			var list = business.BeforeSyncId.Split(',');
			// Positions line up: the i-th id in BeforeSyncId pairs with the i-th entries of
			// AfterSyncIdList and ResourceCodeList. For BeforeSyncId "L1,L2" and AfterSyncIdList
			// [S1, S2], L1 maps to S1 and L2 to S2.
			for (var i = 0; i < list.Length; i++)
			{
				var portalLocalId = list[i];
				var access = new ResourceAccess();
				var sid = portalLocalId;
				// A local id is first resolved to its stored resource id, so the counter and row
				// updates target that record.
				if (LocalResourceUtils.IsLocalResource(portalLocalId))
				{
					sid = access.QueryResourceId(portalLocalId, CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount);
				}
				// Runs for every id whatever the response holds, balancing the increment made in
				// Enqueue.
				access.ReduceUnSyncTimers(sid, business.SubContentType,
					CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount);
				var reqType = Type.GetType(business.ReqModeType);
				if (reqType == null) continue;

				var portalInfo = BusinessCore.ReqTypes[reqType];
				// Without returned ids, only the two delete portal types update the cache, with
				// null id and code; other types move on to the next id.
				if (afterSyncRespResp == null || afterSyncRespResp.AfterSyncIdList == null)
				{
					if (portalInfo.ResoureType == InterfaceResoureType.COURSEWARESYNCUSERDELETE
						|| portalInfo.ResoureType == InterfaceResoureType.COURSEWARESYNCDELETE)
					{
						var postlogz = new ResourceCache();
						postlogz.Update(business.ResourceCache, portalLocalId, business.SubContentType, portalInfo.PortalName, null, null);
					}
					continue;
				}
				if (portalInfo.OperateType != ResourceOperateType.Delete)
				{
					var afterSyncId = afterSyncRespResp.AfterSyncIdList[i];
					var resourceCode = afterSyncRespResp.ResourceCodeList != null
						? afterSyncRespResp.ResourceCodeList[i]
						: null;

					// These four subtypes update the CCS and QTS rows as well as their own, then
					// refresh the prepare log under its new id.
					if (business.SubContentType == EnumUtils.EnumToString(SubContentTypeEnum.CC) ||
						business.SubContentType == EnumUtils.EnumToString(SubContentTypeEnum.QT) ||
						business.SubContentType == EnumUtils.EnumToString(SubContentTypeEnum.QW) ||
						business.SubContentType == EnumUtils.EnumToString(SubContentTypeEnum.DC))
					{
						access.UpdateResourceId(sid, EnumUtils.EnumToString(SubContentTypeEnum.CCS),
							resourceCode, afterSyncId, CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount);
						access.UpdateResourceId(sid, EnumUtils.EnumToString(SubContentTypeEnum.QTS),
							resourceCode, afterSyncId, CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount);
						access.UpdateResourceId(sid, business.SubContentType,
							resourceCode, afterSyncId, CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount);
						UpdatePrepareLogInfo(afterSyncId, sid);

					}
					else if (ResourceCache.MayComposite(portalInfo.ResoureType))
					{
						var postlogz = new ResourceCache();
						postlogz.Update(business.ResourceCache, portalLocalId, business.SubContentType, portalInfo.PortalName, afterSyncId, resourceCode);
					}
					else
					{
						access.UpdateResourceId(sid, business.SubContentType,
						resourceCode, afterSyncId, CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount);
					}

					// A changed id is recorded so later queued tasks get rewritten. Exam templates
					// map to the resource code instead of the id, and nothing is added when the
					// chosen value equals the old id.
					if (portalLocalId != afterSyncId)
					{
						var item = new IdRelationItem();
						if (business.SubContentType != EnumUtils.EnumToString(SubContentTypeEnum.EXAM_TEMPLATE))
						{
							item.OldResourceId = portalLocalId;
							item.NewResourceId = afterSyncId;
						}
						else
						{
							item.OldResourceId = portalLocalId;
							item.NewResourceId = resourceCode;
						}

						if (item.NewResourceId != item.OldResourceId)
							Add(item);
					}

					if (business.SubContentType == "10001")
					{
						UpdateBookInfo(business.SubContentType, resourceCode, portalLocalId);
					}
				}
				else
				{
					// Delete operations soft-delete the local row instead of taking server ids.
					access.SoftDeleteResource(sid, business.SubContentType);
				}
			}
		}

		/// <summary>
		///		更新章节树的id。
		/// </summary>
		private void UpdateBookInfo(string subContentType, string resourceCode, string beforeBookId)
		{
			// Reads the book under its pre-sync id from the local store and under its new code
			// from the server, copies page MD5 codes and Reserve from the local copy, caches the
			// result and records catalog id changes.
			var dbTransceiver = new DBTransceiver();

			var bookReq = new GetBookAllPageReq
			{
				bookId = resourceCode,
				subContentType = subContentType
			};

			var newBookReq = new GetBookAllPageReq
			{
				bookId = beforeBookId,
				subContentType = subContentType
			};

			GetBookAllPageResp oldBookResp;
			string errorMeg;
			// The error message is not read. If the server call succeeds, a null local result
			// raises inside the try block below and is only logged.
			dbTransceiver.GetJsonData(newBookReq, out oldBookResp, out errorMeg);

			GetBookAllPageResp resp;
			if (new BusinessService<GetBookAllPageReq, GetBookAllPageResp>().GetJsonData(bookReq, out resp, true))
			{
				try
				{
					// 更新页面MD5Cope
					for (int i = 0; i < oldBookResp.bookCatalog.catalogList.Count; i++)
					{
						resp.Reserve = oldBookResp.Reserve;
						if (resp.bookCatalog.catalogList != null
							&& resp.bookCatalog.catalogList[i] != null)
						{
							if (resp.bookCatalog.catalogList[i].pageInfoList != null)
							{
								// Pages are copied by position: page j of catalog i takes the MD5
								// codes of local page j in catalog i, and pages past the local
								// count keep their server values.
								for (int j = 0; j < resp.bookCatalog.catalogList[i].pageInfoList.Count; j++)
								{
									if (oldBookResp.bookCatalog.catalogList[i].pageInfoList != null
										&& oldBookResp.bookCatalog.catalogList[i].pageInfoList.Count > j)
									{
										resp.bookCatalog.catalogList[i].pageInfoList[j].pageMd5Code
											= oldBookResp.bookCatalog.catalogList[i].pageInfoList[j].pageMd5Code;
										resp.bookCatalog.catalogList[i].pageInfoList[j].xmlMd5Code
											= oldBookResp.bookCatalog.catalogList[i].pageInfoList[j].xmlMd5Code;
									}
								}
							}
						}
					}

					var portal = BusinessCore.ReqTypes[bookReq.GetType()];
					// Without caching, the method returns before any catalog relation is recorded.
					if (!portal.IsNeedCache)
						return;

					var mapper = Cache.Internal.CacheFactory.GetInstance().GetServerToCache(portal);
					if (mapper != null)
					{
						mapper.ServerToCache(portal.PortalName, resp, bookReq, true);
					}

					if (resp.bookCatalog != null && resp.bookCatalog.catalogList != null)
					{
						// Catalogs are paired by position: local [c1, c2] and server [k1, k2]
						// record c1 to k1 and c2 to k2; unchanged ids are skipped.
						for (int i = 0; i < oldBookResp.bookCatalog.catalogList.Count; i++)
						{
							var item = new IdRelationItem()
							{
								OldResourceId = oldBookResp.bookCatalog.catalogList[i].catalogId,
								NewResourceId = resp.bookCatalog.catalogList[i].catalogId
							};
							
							if (item.OldResourceId == item.NewResourceId)
								continue;
							Add(item);
						}
					}
				}
				catch (Exception ex)
				{
					Log.Write(Log.LogType.Error, ex.Message, string.Empty, string.Empty);
				}
			}
		}

		private void UpdatePrepareLogInfo(string resourceId, string oldId)
		{
			var req = new GetPreparelogDetailInfoReq()
			{
				prepareId = resourceId
			};
			GetPreparelogDetailInfoResp resp;
			// The prepare log is looked up under its new server id and handed to ContextManager
			// with the old id; nothing happens if it is not found.
			if (new BusinessService<GetPreparelogDetailInfoReq, GetPreparelogDetailInfoResp>().GetJsonData(req, out resp, true)
				&& resp != null && resp.prepareLogInfo != null)
			{
				ContextManager.Instance.CoursewareSyncCompleted(resp.prepareLogInfo, oldId);
			}
		}

		/// <summary>
		///     更新请求头里的关联Id
		/// </summary>
		/// <param name="business"></param>
		private void UpdateReqHeader(SyncTask business)
		{
			string newValue;
			// Book and prepare-log ids are first mapped through stored resource records, then
			// catalog and prepare-log ids through the in-memory relations, so either source can
			// supply the new value.
			if (FindResource(business.BookId, out newValue))
			{
				business.BookId = newValue;
			}
			if (FindResource(business.PreparelogId, out newValue))
			{
				business.PreparelogId = newValue;
			}
			UpdateCatalogId(business);
			UpdatePreparelogId(business);
			// The course hour id is filled only when the prepare-log id is no longer local and no
			// hour id is set.
			if (!LocalResourceUtils.IsLocalResource(business.PreparelogId) && string.IsNullOrEmpty(business.CourseHourId))
			{
				business.CourseHourId = QueryHourId(business.PreparelogId);
			}
		}

		private void UpdateCatalogId(SyncTask business)
		{
			lock (_resourceIdRelations.SyncRoot)
			{
				foreach (DictionaryEntry de in _resourceIdRelations)
				{
					var relation = de.Value as IdRelationItem;
					if (relation != null)
					{
						var oldId = relation.OldResourceId;
						// Same chain walk as UpdateReferenceResource, but it matches CatalogId
						// exactly instead of searching the JSON text.
						while (_resourceIdRelations.ContainsKey(oldId) && business.CatalogId == oldId)
						{
							var nextRelation = _resourceIdRelations[oldId] as IdRelationItem;
							if (nextRelation != null)
							{
								business.CatalogId = nextRelation.NewResourceId;
								oldId = relation.NewResourceId;
							}
						}
					}
				}
			}
		}

		private void UpdatePreparelogId(SyncTask business)
		{
			lock (_resourceIdRelations.SyncRoot)
			{
				foreach (DictionaryEntry de in _resourceIdRelations)
				{
					var relation = de.Value as IdRelationItem;
					if (relation != null)
					{
						var oldId = relation.OldResourceId;
						// Same walk, matching PreparelogId exactly.
						while (_resourceIdRelations.ContainsKey(oldId) && business.PreparelogId == oldId)
						{
							var nextRelation = _resourceIdRelations[oldId] as IdRelationItem;
							if (nextRelation != null)
							{
								business.PreparelogId = nextRelation.NewResourceId;
								oldId = relation.NewResourceId;
							}
						}
					}
				}
			}
		}

		private string QueryHourId(string resourceId)
		{
			var req = new GetPreparelogDetailInfoReq()
			{
				prepareId = resourceId
			};
			var prepareLogCache = new PrepareLogCache();
			var resp = prepareLogCache.GetPreparelogDetail(req);
			if (resp != null && resp.prepareLogInfo != null)
			{
				return resp.prepareLogInfo.courseHourId;
			}
			// Empty when the prepare log is not cached.
			return string.Empty;
		}

		/// <summary>
		///     过滤本地FTP
		/// </summary>
		/// <param name="json"></param>
		private string FilterLocalFtp(string json)
		{
			return LocalFileUtils.FilterLocalFtp(json, FindFileFtp);
		}

		/// <summary>
		///     查找非本地的资源Id
		/// </summary>
		/// <param name="json"></param>
		private string FilterLocalResourceId(string json)
		{
			return LocalResourceUtils.FilterLocalResource(json, FindResource);
		}

		public string FilterLocalResource(string json)
		{
			// The public variant replaces ids through FindResource and codes through the default
			// filter, with no HANDOUT case.
			json = LocalResourceUtils.FilterLocalResource(json, FindResource);
			return LocalResourceUtils.FilterLocalResourceCode(json);
		}

		/// <summary>
		///     查找非本地的资源编号
		/// </summary>
		/// <param name="json"></param>
		private string FilterLocalResouceCode(string json, SyncTask business)
		{
			var reqType = Type.GetType(business.ReqModeType);
			if (reqType != null)
			{
				// HANDOUT requests look codes up through FindResourceCode; other requests use the
				// default code filter.
				if (BusinessCore.ReqTypes[reqType].OperateType == ResourceOperateType.HANDOUT)
				{
					return LocalResourceUtils.FilterLocalResourceCode(json, FindResourceCode);
				}

				return LocalResourceUtils.FilterLocalResourceCode(json);
			}

			return json;
		}

		/// <summary>
		///     通过id查找资源编号
		/// </summary>
		/// <param name="localResourceId"></param>
		/// <param name="resourceId"></param>
		/// <returns></returns>
		private bool FindResource(string localResourceId, out string resourceId)
		{
			var resourceAccess = new ResourceAccess();
			resourceId = resourceAccess.QueryResourceId(localResourceId, CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount);
			// A missing value, or one that is still a local id, counts as not found.
			if (string.IsNullOrEmpty(resourceId) || LocalResourceUtils.IsLocalResource(resourceId))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		///     通过Id查找资源编号
		/// </summary>
		/// <param name="localResourceId"></param>
		/// <param name="resourceCode"></param>
		/// <returns></returns>
		private bool FindResourceCode(string localResourceId, out string resourceCode)
		{
			var resourceAccess = new ResourceAccess();
			resourceCode = resourceAccess.QueryResourceCode(localResourceId, CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount);
			if (string.IsNullOrEmpty(resourceCode) || LocalResourceUtils.IsLocalResource(resourceCode))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		///     加载数据
		/// </summary>
		private void LoadData()
		{
			// 上行队列
			var syncTasks = new BusinessAccess().GetQueues(CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount) as List<SyncTask>;
			// Restored tasks keep their stored order and get the same JSON snapshot as first
			// submissions; AddUnSyncTimers is not called here.
			if (syncTasks != null)
				foreach (SyncTask syncTask in syncTasks)
				{
					syncTask.OldJson = syncTask.ReqJson;
					_businessQueue.Add(syncTask);
					SyncListService.AddSyncTask(syncTask);
				}
			// 参考资源队列
			var list = new ResourceIdRelationAccess().GetList(CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount);
			if (list != null)
				foreach (var item in list)
				{
					// A later stored relation for the same old id overwrites an earlier one, as in
					// Add.
					lock (_resourceIdRelations.SyncRoot)
					{
						if (!_resourceIdRelations.ContainsKey(item.OldResourceId))
						{
							_resourceIdRelations.Add(item.OldResourceId, item);
						}
						else
						{
							_resourceIdRelations[item.OldResourceId] = item;
						}
					}
				}
		}

		/// <summary>
		///     查找不为ftp地址的FTP
		/// </summary>
		/// <param name="md5"></param>
		/// <param name="ftp"></param>
		/// <returns>为FTP返回True，否则返回false</returns>
		private bool FindFileFtp(string md5, out string ftp)
		{
			ftp = string.Empty;
			// 是否存在该文件
			var file = new CacheFileService().GetCacheFileByMd5Code(md5);

			if (file != null)
			{
				// A cached path that is set and not local is used at once.
				if (!string.IsNullOrEmpty(file.FtpPath) &&
					!LocalFileUtils.ContainLocalFtp(file.FtpPath))
				{
					ftp = file.FtpPath;
					return true;
				}

				// 同步上传
				lock (_upLoadTable.SyncRoot)
				{
					// The MD5 is marked under the lock before uploading, so no second upload
					// starts for the same file. It stays marked after success and is removed after
					// failure, so a later call can try again; if it is already marked, the method
					// returns false.
					if (!_upLoadTable.ContainsKey(md5))
					{
						_upLoadTable.Add(md5, md5);
						var business = new SyncTask
						{
							ReqJson = file.LocalPath,
							ReqType = 1,
							BeforeSyncId = md5,
							UserAccoount = CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount
						};
						Upload(business);
						// The entry is read again to see whether the upload has stored a remote
						// path through OnUpLoadComplete.
						file = new CacheFileService().GetCacheFileByMd5Code(md5);
						if (file != null && !string.IsNullOrEmpty(file.FtpPath) &&
							!LocalFileUtils.ContainLocalFtp(file.FtpPath))
						{
							ftp = file.FtpPath;
							return true;
						}
						_upLoadTable.Remove(md5);
						Log.Write(Log.LogType.Error, "同步资源时文件上传失败", string.Empty, string.Empty);
					}
				}
			}
			return false;
		}

		/// <summary>
		///     当前工作模式更改时
		/// </summary>
		private void RunTypeChanged(RunType runType)
		{
			// Any mode other than Offline releases a worker parked on _onLineEvent.
			if (runType != RunType.Offline)
			{
				// 消息触发上行同步服务
				_onLineEvent.Set();
			}
		}

		/// <summary>
		///     默认实现。获取AfterSyncIdList 和 ResourceCodeList
		/// </summary>
		/// <param name="resp">响应结果</param>
		/// <returns>AfterSyncIdList 和 ResourceCodeList 存储对象</returns>
		private ISyncResp GetAfterSyncIds(object resp)
		{
			return resp as ISyncResp;
		}

		/// <summary>
		///     查找请求缓冲池中是否存在该键
		/// </summary>
		/// <param name="key"></param>
		private int FindKey(string key)
		{
			lock (_businessQueue.SyncRoot)
			{
				// Linear scan that returns the first position whose key matches, or -1.
				for (var i = 0; i < _businessQueue.Count; i++)
				{
					var item = _businessQueue[i] as SyncTask;
					if (item != null)
						if (SyncTask.GetKey(item) == key) return i;
				}
				return -1;
			}
		}

		/// <summary>
		///     尽可能让GC马上回收资源。
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			// Clears the run flag, releases a wait on the online event and unregisters from
			// run-type messages; the wait handles are not closed here.
			if (_disposed) return;
			if (disposing)
			{
				_started = false;
				_onLineEvent.Set();
				CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(
					SystemMsg.MSG_RUNTYPE_CHANGED, this);
			}
			_disposed = true;
		}

		#endregion
	}
}
