/*
 * Declares the cached query for one book's full page data. The request names the book together
 * with a fixed sub content type, and both are tagged for resource lookup. The response wraps the
 * returned BookInfo in bookCatalog, and most of its IResourceCache/IResourceKey members simply
 * forward to bookCatalog's fields, so writing them edits that book object. A few members instead
 * keep their own auto-property values or return constants.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Book.GetBookAllPage
{
    using GetAllBookList;

    #region request info

    /// <summary>
    ///查询指定课本信息请求
    /// </summary>
    [Portal(ProtalName = "getBookAllPage", IsNeedCache = true, CacheType = CacheType.ResourceCache)]
    public class GetBookAllPageReq : IReqBase
    {
        /// <summary>
        /// 课本编号
        /// </summary>
        [DBResourceReq(DbResourceReqType = DBResourceReqType.ResourceID)]
        public string bookId { get; set; }

        /// <summary>
        /// The value is always "10001" and assignments are discarded, so every request carries that
        /// sub content type.
        /// </summary>
        [DBResourceReq(DbResourceReqType = DBResourceReqType.SubContentType)]
        public string subContentType { get { return "10001"; } set { } }
    }

    #endregion
    #region response info

    /// <summary>
    /// 查询指定课本信息反馈
    /// </summary>
    [Portal(ProtalName = "getBookAllPage", IsNeedCache = true, CacheType = CacheType.ResourceCache, OperateType = ResourceOperateType.Query, ResoureType = InterfaceResoureType.Book)]
    public class GetBookAllPageResp : IRespBase, IResourceCache, IResourceKey
    {
        public string versionNum { get; set; }
        public BookInfo bookCatalog { get; set; }
        public string creatorName { get; set; }
        public ServerResult serverResult { get; set; }
        /// <summary>
        /// This is the only forwarding member that guards against null: with no bookCatalog it
        /// reads as an empty string and ignores writes.
        /// </summary>
        public string resourcesId
        {
            get
            {
                return bookCatalog != null ? (bookCatalog.bookId) : string.Empty;
            }
            set
            {
                if (bookCatalog != null)
                {
                    bookCatalog.bookId = value;
                }
            }
        }

        public string resourceVersion
        {
            get
            {
                // Aliases versionNum, so the cache version is the same value as the server's
                // versionNum.
                return versionNum;
            }
            set
            {
                versionNum = value;
            }
        }
        public string resourceCode
        {
            // Always empty; writes are discarded.
            get { return string.Empty; }
            set { }
        }

        public string resourcesName
        {
            get
            {
                // Unlike resourcesId, this and the forwarding members below dereference
                // bookCatalog without a check, so bookCatalog must be set before any of them is
                // read or written.
                return bookCatalog.bookName;
            }
            set
            {
                bookCatalog.bookName = value;
            }
        }

        public string contentType
        {
            get { return bookCatalog.contentType; }
            set { bookCatalog.contentType = value; }
        }

        public string subContentType
        {
            get { return bookCatalog.subContentType; }
            set { bookCatalog.subContentType = value; }
        }

        /// <summary>
        /// format and the other auto-properties in this class hold their own values and are not
        /// copied from bookCatalog.
        /// </summary>
        public string format
        {
            get;
            set;
        }
        /// <summary>
        /// Reads and writes paragraphId, so a value assigned here is returned by the getter.
        /// </summary>
        public string sectionId
        {
            get { return bookCatalog.paragraphId; }
            set { bookCatalog.paragraphId = value; }
        }

        public string gradeId
        {
            get { return bookCatalog.gradeId; }
            set { bookCatalog.gradeId = value; }
        }
        public string subjectId
        {
            get { return bookCatalog.subjectId; }
            set { bookCatalog.subjectId = value; }
        }
        public string termId
        {
            get { return bookCatalog.termId; }
            set { bookCatalog.termId = value; }
        }
        public string referTimes
        {
            get;
            set;
        }

        public int submitState
        {
            get;
            set;
        }

        public string shareRange
        {
            get {
                return bookCatalog.shareRange; 
            }
            set {
                bookCatalog.shareRange = value; 
            }
        }

        public string questionType
        {
            get;
            set;
        }
        public string typeLevelLabelName
        {
            get;
            set;
        }
        public string clientCode
        {
            get;
            set;
        }
        public string lastUpdateTime
        {
            get;
            set;
        }
        [Newtonsoft.Json.JsonIgnore]
        public string jsonPath
        {
            get;
            set;
        }
        /// <summary>
        /// 创建人编号
        /// </summary>
        public string creatorId { get; set; }
        /// <summary>
        /// 是否可查询
        /// </summary>
        public bool isCanQuery
        {
            get
            {
                // False only when bookCatalog exists and its epubType equals the Epub3 enum's
                // string form; a null bookCatalog or an empty epubType gives true.
                return bookCatalog == null || string.IsNullOrEmpty(bookCatalog.epubType) ||
                       bookCatalog.epubType != EnumUtils.EnumToString(Book.GetAllBookList.EpubTypeEnum.Epub3);
            }
            // Assignments are discarded; the value is always computed from bookCatalog.
            set
            { }
        }


        /// <summary>
        /// JsonIgnore keeps this counter out of serialized output.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public long UnSyncTimes { get; set; }

        public string Reserve { get; set; }

        /// <summary>
        /// Aliases this response's own creatorName, not bookCatalog.creatorName, so the two names
        /// can differ.
        /// </summary>
        public string CreatorName
        {
            get
            {
                return this.creatorName;
            }
            set
            {
                this.creatorName = value;
            }
        }


        /// <summary>
        /// 加密状态
        /// </summary>
        public string encryptStatus
        {
            get
            {
                return bookCatalog.encryptStatus;
            }
            set { bookCatalog.encryptStatus = value; }
        }
        public string mediaformat
        {
            get
            {
                return bookCatalog.mediaformat;
            }
            set { bookCatalog.mediaformat = value; }
        }
        
        public string subMediaFormat
        {
            get
            {
                return bookCatalog.subMediaFormat;
            }
            set { bookCatalog.subMediaFormat = value; }
        }
        public string description
        {
            get
            {
                return bookCatalog.description;
            }
            set { bookCatalog.description = value; }
        }

        public string contentId
        {
            get
            {
                return bookCatalog.contentId;
            }
            set { bookCatalog.contentId = value; }
        }
    }
    #endregion
}
