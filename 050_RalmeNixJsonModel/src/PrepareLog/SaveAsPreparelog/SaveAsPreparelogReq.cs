/*
 * Request model for saveAsPreparelog; its Portal attribute sets only the portal name, with none of
 * the caching or sync options the other requests here set. It defines its own PrepareLogInfo,
 * BookHot, StorageCatalog and StorageResource, which are separate from the same-named types in
 * other namespaces. This PrepareLogInfo implements no cache interfaces and adds oldPreparelogId
 * plus nested lists of hot spots, resources and catalogs. BookHot coordinates stay strings, as in
 * the insert model.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.PrepareLog.SaveAsPreparelog
{
    [Portal(ProtalName = "saveAsPreparelog")]
    public class SaveAsPreparelogReq : IReqBase
    {
        public string lessonPackageId { get; set; }

        public PrepareLogInfo prepareLogInfo { get; set; }
    }

    public class PrepareLogInfo
    {
        public string oldPreparelogId { get; set; }

        public string preparelogName { get; set; }

        public string subjectId { get; set; }

        public string gradeId { get; set; }

        public string termId { get; set; }

        public string bookId { get; set; }

        public string catalogId { get; set; }

        public string preparelogType { get; set; }

        public string pptURL { get; set; }

        public string pptMD5 { get; set; }

        public string schoolSection { get; set; }

        public List<BookHot> bookHotList { get; set; }

        public List<StorageResource> storageResourcesList { get; set; }

        public List<StorageCatalog> storageCatalogList { get; set; }

    }

    public class BookHot
    {
        public string pageNum { get; set; }

        public string contentId { get; set; }

        public string type { get; set; }

        public string startWidth { get; set; }

        public string startHeight { get; set; }

        public string endWidth { get; set; }

        public string endHeight { get; set; }
    }
    
    public class StorageCatalog
    {
        public string catalogName { get; set; }

        public string sortNo { get; set; }

        /// <summary>
        /// Resources can appear nested under a catalog here and also in the flat
        /// storageResourcesList of PrepareLogInfo; this model supports both shapes.
        /// </summary>
        public List<StorageResource> storageResourcesList { get; set; }
    }

    public class StorageResource
    {
        public string storageResourceId { get; set; }

        public string resourceType { get; set; }

        public string catalogId { get; set; }

        public string orderNo { get; set; }
    }

}
