/*
 * Fetches a book's whole catalog from the business framework's JSON data service and picks out one
 * catalog entry by id. GetTeachingMaterialInfo wraps that entry as the single chapter of a single
 * book, while GetKnowledgeList copies the entry's knowledge items into an ObservableCollection.
 * Each public method makes its own request through GetBookAllPageFunction. Each returns null, not
 * an empty result, when the request fails or when the response, the catalog list or a matching
 * entry is absent.
 */
namespace RalmeNix.Question.Function
{
    using AddinService.Interface.BusinessFramework;
    using RalmeNix.BusinessCommon;
    using RalmeNix.JsonModel.Book.GetBookAllPage;
    using RalmeNix.JsonModel.Question;
    using static RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    public class GetBookAllPageHelp
    {
        /// <summary>
        /// Returns the response only when GetJsonData reports success. The error message is
        /// dropped, so callers see any failure only as null.
        /// </summary>
        static GetBookAllPageResp GetBookAllPageFunction(string bookId)
        {
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetBookAllPageReq, GetBookAllPageResp>();
            GetBookAllPageResp getBookAllPageResp;
            var getBookAllPageReq = new GetBookAllPageReq
            {
                bookId = bookId
            };
            string errorMessage;
            bool getResult = service.GetJsonData(getBookAllPageReq, out getBookAllPageResp, out errorMessage, true);
            if (getResult)
            {
                return getBookAllPageResp;
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// On success the list holds exactly one book, named and identified from bookCatalog, with
        /// one chapter taken from the matching catalog entry.
        /// </summary>
        public static List<TeachingMaterialInfo> GetTeachingMaterialInfo(string bookId, string catalogId)
        {
            var result = new List<TeachingMaterialInfo>();
            GetBookAllPageResp getBookAllPageResp = GetBookAllPageFunction(bookId);
            if (getBookAllPageResp is null || getBookAllPageResp.bookCatalog is null || getBookAllPageResp.bookCatalog.catalogList == null || getBookAllPageResp.bookCatalog.catalogList.Count <= 0)
            {
                return null;
            }
            // Matching is exact, case-sensitive string equality, so an id that differs only in
            // case finds nothing. When several entries share the id, only data[0], the first in
            // catalog order, is used below; GetKnowledgeList applies the same rule.
            var data = getBookAllPageResp.bookCatalog.catalogList.Where(o => o.catalogId == catalogId).ToList();

            if (!data.Any())
            {
                return null;
            }

            var teachingMaterialInfo = new TeachingMaterialInfo();
            teachingMaterialInfo.teachingmaterialName = getBookAllPageResp.bookCatalog.bookName;
            teachingMaterialInfo.teachingmaterialid = getBookAllPageResp.bookCatalog.bookId;
            teachingMaterialInfo.chapterlist = new List<ChapterInfo>();
            var chapterInfo = new ChapterInfo();

            chapterInfo.chapterName = data[0].catalogName;
            chapterInfo.chapterid = data[0].catalogId;
            teachingMaterialInfo.chapterlist.Add(chapterInfo);
            result.Add(teachingMaterialInfo);
            return result;
        }

        public static ObservableCollection<Knowledgelist> GetKnowledgeList(string bookId, string catalogId)
        {
            ObservableCollection<Knowledgelist> observableCollection = new ObservableCollection<Knowledgelist>();
            GetBookAllPageResp getBookAllPageResp = GetBookAllPageFunction(bookId);

            if (getBookAllPageResp is null || getBookAllPageResp.bookCatalog is null || getBookAllPageResp.bookCatalog.catalogList == null || getBookAllPageResp.bookCatalog.catalogList.Count <= 0)
            {
                return null;
            }
            var data = getBookAllPageResp.bookCatalog.catalogList.Where(o => o.catalogId == catalogId).ToList();

            if (!data.Any())
            {
                return null;
            }

            // An entry without knowledge items gives null rather than an empty collection.
            // KnowledgeListToStringConverter shows its CommonUIControl_NotHave text for a null
            // value.
            if (data[0].knowledgeInfoList == null || data[0].knowledgeInfoList.Count <= 0)
            {
                return null;
            }

            foreach (var knowledgeInfo in data[0].knowledgeInfoList)
            {
                var knowledgelist = new Knowledgelist
                {
                    knowledgeName = knowledgeInfo.knowledgeName,
                    knowledgeId = knowledgeInfo.knowledgeId
                };
                observableCollection.Add(knowledgelist);

            }
            return observableCollection;

        }
    }
}
