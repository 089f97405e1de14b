/*
 * Builds a storage-resource list response from a batch-add request. The request's catalogs are
 * copied first. Each resource is then converted and put in the root list when its catalogId is
 * "0", and it is also added to every copied catalog whose sortNo equals its own. A final pass
 * writes the per-catalog and overall counts as strings. Modify is not supported and throws.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Interface.Converters.Resource;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.PrepareLog.BatchAddStorageResources;
using RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList;
using System;
using System.Collections.ObjectModel;
using Catalog = RalmeNix.JsonModel.PrepareLog.BatchAddStorageResources.Catalog;

namespace RalmeNix.JsonModel.PrepareLog.Converters
{
    /// <summary>
    /// Registered through OperateConverter for the StorageResourcesList resource type.
    /// </summary>
    [OperateConverter(ResoureType = InterfaceResoureType.StorageResourcesList)]
    class StorageResourceConverter : IAddDeleteModifyQueryConverter
    {
        public IRespBase AddReqToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            // A null or empty resourcesId is set from clientCode on the incoming cache object,
            // which the caller still holds.
            if (string.IsNullOrEmpty(resourceCache.resourcesId))
            {
                resourceCache.resourcesId = resourceCache.clientCode;
            }
            // Any cache that is not a BatchAddStorageResourcesReq gives null here, which skips all
            // copying and returns empty lists with a totalNum of "0".
            BatchAddStorageResourcesReq req = resourceCache as BatchAddStorageResourcesReq;
            // Both lists start empty rather than null, so the counting below can read them even
            // when nothing is copied.
            GetStorageResourcesListResp resp = new GetStorageResourcesListResp
            {
                rootStorageResourceList = new ObservableCollection<GetStorageResourcesList.StorageResource>(),
                storageCatalogList = new ObservableCollection<GetStorageResourcesList.StorageCatalog>(),
                serverResult = serverResult
            };

            if (req != null && req.catalogList != null)
            {
                foreach (Catalog catalog in req.catalogList)
                {
                    GetStorageResourcesList.StorageCatalog respCatalog = new GetStorageResourcesList.StorageCatalog
                    {
                        catalogName = catalog.catalogName,
                        sortNo = catalog.sortNo,
                        catalogId = catalog.catalogId
                    };
                    resp.storageCatalogList.Add(respCatalog);
                }

                foreach (BatchAddStorageResources.StorageResource reqCatalogResource in req.storageResourcesList)
                {
                    GetStorageResourcesList.StorageResource respCatalogResource = ModifyResourceToStorageResource(reqCatalogResource);
                    // Root placement compares catalogId with the string "0"; a resource placed in
                    // the root list still goes through the catalog matching that follows.
                    if (reqCatalogResource.catalogId=="0")
                    {
                        resp.rootStorageResourceList.Add(respCatalogResource);
                    }

                    foreach (GetStorageResourcesList.StorageCatalog respCatalog in resp.storageCatalogList)
                    {
                        // Resources are matched to catalogs by sortNo, not by catalogId, so one
                        // resource is added to every catalog that shares its sortNo.
                        if (respCatalog.sortNo==reqCatalogResource.sortNo)
                        {
                            respCatalog.storageResourceList.Add(respCatalogResource);
                        }
                    }
                }

                
            }

            // Example: catalogs holding 3 and 2 resources plus one root resource give catalog
            // totalNum values "3" and "2" and a response totalNum of "6".
            int totalNum = 0;

            foreach (GetStorageResourcesList.StorageCatalog respCatalog in resp.storageCatalogList)
            {
                if (respCatalog.storageResourceList!=null)
                {
                    totalNum += respCatalog.storageResourceList.Count;
                    respCatalog.totalNum = respCatalog.storageResourceList.Count.ToString();
                }
            }

            resp.totalNum = (totalNum + resp.rootStorageResourceList.Count).ToString();

            return resp;
        }

        public IRespBase ModifyReqToDetailsResp(IResourceCache resourceCache, ServerResult serverResult)
        {
            // Any modify call on this converter throws a plain Exception.
            throw new Exception("BookHotList cannot modify");
        }


        /// <summary>
        /// Copies fields one by one from the request's resource type to the list response's
        /// resource type; any field not named here keeps its default.
        /// </summary>
        private GetStorageResourcesList.StorageResource ModifyResourceToStorageResource(BatchAddStorageResources.StorageResource modifyResource)
        {
            return new GetStorageResourcesList.StorageResource
            {
                courseHourId = modifyResource.courseHourId,
                coursewareId = modifyResource.coursewareId,
                orderNo = modifyResource.orderNo,
                resourceType = modifyResource.resourceType,
                storageResourceId = modifyResource.storageResourceId,
                format = modifyResource.format,
                isEncrypt = modifyResource.isEncrypt,
                catalogId = modifyResource.catalogId,
                storageResourceName = modifyResource.storageResourceName,
                subContentType = modifyResource.subContentType,
                resourceCode = modifyResource.resourceCode
            };
        }
    }
}
