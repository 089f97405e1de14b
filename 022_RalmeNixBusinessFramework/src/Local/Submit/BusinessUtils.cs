/*
 * Turns a save request and its response into a SyncTask record. The request is serialized to JSON,
 * and for resource-cache requests the resource key details and predecessor sync ids are gathered.
 * GetHttpHead then stamps the task with identifiers taken from the current lesson package,
 * courseware and login user.
 */
using System;
using RalmeNix.JsonModel.Attributes;
using AddinService.Model.BusinessModel;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Enum;
using MelroRex.LaunchUtils;
using AddinService.Interface.Context;
using RalmeNix.BusinessFramework.Local.Cache.Internal;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.JsonModel.PrepareLog.BatchAddStorageResources;

namespace RalmeNix.BusinessFramework.Local.Submit
{
	internal class BusinessUtils
	{
		/// <summary>
		/// A null context falls back to CurrentContext.Value. Each id is copied only when its
		/// source object exists and the string is non-empty, so a missing value leaves the task's
		/// field as it was.
		/// </summary>
		internal static void GetHttpHead(ref SyncTask businessQueue,IContext context)
		{
			if(context==null)
				context = CurrentContext.Value;
			if (context.CurrentLessonPackage != null && !string.IsNullOrEmpty(context.CurrentLessonPackage.bookId))
			{
				businessQueue.BookId = context.CurrentLessonPackage.bookId;
			}
			if (context.CurrentLessonPackage != null && !string.IsNullOrEmpty(context.CurrentLessonPackage.catalogId))
			{
				businessQueue.CatalogId = context.CurrentLessonPackage.catalogId;
			}
			if (context.CurrentLessonPackage != null && !string.IsNullOrEmpty(context.CurrentLessonPackage.lessonPackageId))
			{
				businessQueue.CourseHourId = context.CurrentLessonPackage.lessonPackageId;
			}
			if (context.CurrentCourseware != null && !string.IsNullOrEmpty(context.CurrentCourseware.preparelogId))
			{
				businessQueue.PreparelogId = context.CurrentCourseware.preparelogId;
			}
			if (context.CurrentLoginUser != null && context.CurrentLoginUser.UserInfo != null && !string.IsNullOrEmpty(context.CurrentLoginUser.UserInfo.scheduleId))
			{
				businessQueue.ScheduleId = context.CurrentLoginUser.UserInfo.scheduleId;	
			}
		}
		public static SyncTask GetBusinessQueue<TReq, TResp>(TReq req, TResp resp,IContext context) where TResp : IRespBase
		{
			string beforeSyncId = string.Empty;
			PortalAttribute portalAttribute = PortalAttribute.GetCachePropertyName(req);
			string subContentType = null;
			string resourceFormat = null;
			string resourceName = null;
			// Only requests whose PortalAttribute names the resource cache get sync ids, sub
			// content type, format and name. Other requests leave beforeSyncId empty and the other
			// three null.
			if (portalAttribute.CacheType == CacheType.ResourceCache)
			{
				ResourceCache resourceCache = new ResourceCache();
				IResourceKey resourceKey = resourceCache.GetResourceCaches<TReq, TResp>(req);
				IOfflineResp offlineResp = resp as IOfflineResp;
				if (offlineResp != null && offlineResp.BeforeSyncIdList != null)
				{
					// Joins the ids with commas and no spaces, so a list of "a", "b", "c" gives
					// "a,b,c". An empty or missing list gives an empty string.
					for (int i = 0; i < offlineResp.BeforeSyncIdList.Count; i++)
					{
						if (i != 0)
						{
							beforeSyncId += ",";
						}
						beforeSyncId += offlineResp.BeforeSyncIdList[i];
					}
				}
				// A null resource key leaves all three resource fields null.
				subContentType = resourceKey == null ? null : resourceKey.subContentType;
				resourceFormat = resourceKey == null ? null : resourceKey.format;
				resourceName = resourceKey == null ? null : resourceKey.resourcesName;
			}
            var reqJson = string.Empty; ;
            BatchAddStorageResourcesReq orignalReq = req as BatchAddStorageResourcesReq;
            // For a batch storage request, the caller's own object is changed before serializing.
            // Every catalog loses its catalogId, and every storage resource whose catalogId is not
            // "0" loses it too. Storage resources are only touched when catalogList is non-null.
            if (orignalReq != null) {
                //request
                if (orignalReq.catalogList != null) {
                    foreach (var catalog in orignalReq.catalogList) {
                        catalog.catalogId = null;
                    }
                    if (orignalReq.storageResourcesList != null) {
                        foreach (var storageRes in orignalReq.storageResourcesList) {
                            if (storageRes.catalogId != "0")
                                storageRes.catalogId = null;
                        }
                    }
                    
                }
                reqJson = orignalReq.ObjToJson(false);
            }
            else {
			    reqJson = req.ObjToJson(false);
            }
			var businessQueue = new SyncTask
				{
					ReqJson = reqJson,
					ReqModeType = typeof(TReq).AssemblyQualifiedName,
					RespModeType = typeof(TResp).AssemblyQualifiedName,
					ReqType = RequestTypeEnum.Save,
					UserAccoount = CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount,
					BeforeSyncId = beforeSyncId,
					SubContentType = subContentType,
					Extension = resourceFormat,
					ResourceName = resourceName,
					ReqTimeStamp = DateTime.Now
				};
			// Runs last, so the context identifiers are added on top of the fields set above.
			GetHttpHead(ref businessQueue,context);
			return businessQueue;
		}

	}
}
