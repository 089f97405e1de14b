using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using MelroRex.LaunchUtils;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Book.GetAllBookList
{
    /// <summary>
    /// Cached as a search list keyed by these conditions, so changing any field can give a
    /// different cached result.
    /// </summary>
    [Portal(ProtalName = "getAllBookList", IsNeedCache = true, CacheType = CacheType.SearchList)]
    public class GetAllBookListReq : IReqBase
    {
        /// <summary>
        /// Flag sent as text, not bool.
        /// </summary>
        public string IsUserDefined { get; set; }

        public string myUserId { get; set; }

        public string contentId { get; set; }

        public string isQueryBaseBook { get; set; }

        /// <summary>
        /// 课本名或关键字
        /// </summary>
        public string nameOrKeyword { get; set; }

        /// <summary>
        /// A single OrderMethod despite the List name.
        /// </summary>
        public OrderMethod orderMethodList { get; set; }

        public Pagination pagination { get; set; }

        /// <summary>
        /// Each condition's key should be one of SearchKeyEnum's description strings, such as
        /// "subjectId".
        /// </summary>
        public List<SearchCondition> searchConditionList { get; set; }

        /// <summary>
        /// 搜索类型
        /// 1、边栏搜索
        /// 2、资源中心搜索
        /// 3、广播搜索（备课）
        /// 4、（备课）搜索平滑版
        /// 5、搜索不平滑版
        /// 6、（上课）搜索头部
        /// 7、(备课)搜索平滑版
        /// 8、(上课)搜索不平滑版
        /// 9、(上课)搜索平滑版-头部
        /// 10、(上课) 左侧超链搜索（头）
        /// 11、（备课）搜索平滑版-头部
        /// </summary>
        public string searchType { get; set; }

        /// <summary>
        /// Sent as one string, not a list.
        /// </summary>
        public string sectionIds { get; set; }

        /// <summary>
        /// 搜索条件
        /// </summary>
        public enum SearchKeyEnum
        {
            /// <summary>
            /// 学科
            /// </summary>
            [EnumDescription("subjectId")]
            SubjectId,
            /// <summary>
            /// 年级
            /// </summary>
            [EnumDescription("gradeId")]
            GradeId,
            /// <summary>
            /// 学期
            /// </summary>
            [EnumDescription("termId")]
            TermId,
            /// <summary>
            /// 版本
            /// </summary>
            [EnumDescription("editionId")]
            EditionId,
            /// <summary>
            /// 课本名
            /// </summary>
            [EnumDescription("bookName")]
            BookName,
            /// <summary>
            /// 课本id
            /// </summary>
            [EnumDescription("bookId")]
            BookId,
            /// <summary>
            /// 创建人Id
            /// </summary>
            [EnumDescription("creatorId")]
            CreateId,
            /// <summary>
            /// 范围
            /// </summary>
            [EnumDescription("sharerange")]
            Sharerange,
            /// <summary>
            /// 是否自定义
            /// </summary>
            [EnumDescription("isUserDefined")]
            IsUserDefined,
            /// <summary>
            /// 用户Id（备课用于排序）
            /// </summary>
            [EnumDescription("userId")]
            UserId,
            /// <summary>
            /// 排序类型(可查看历史/可查看最新)
            /// </summary>
            [EnumDescription("isUsed")]
            IsUsed,
            /// <summary>
            /// 关键字
            /// </summary>
            [EnumDescription("keyword")]
            Keyword,
            [EnumDescription("dataScope")]
            dataScope,
            [EnumDescription("isRecent")]
            IsRecent,
            [EnumDescription("schoolNumber")]
            schoolNumber,
            [EnumDescription("status")]
            Status,
            [EnumDescription("userAccount")]
            userAccount,
            // The own books' condition (the creator's account) and the share range's, which the
            // other book list in 060 sends under the declared keys.
            [EnumDescription("creatorId")]
            CreateUser = CreateId,
            [EnumDescription("sharerange")]
            ShareType = Sharerange
        }
    }
}
