/*
 * Reads textbook records from the local SQLite table T_RESOURCE and returns them as response
 * objects for the book list and book catalog requests. GetAllBookList builds a paged query with
 * GetQueryBookSql, then loads each matching row's JSON file from disk. It maps each file through
 * TransformBook, then runs a second COUNT query over the same query without its LIMIT clause to
 * get the total. GetBookCatalogList finds one book's JSON file through ResourceAccess and
 * deep-copies its catalog tree with TransformBookCatalog and TransformBookCatalogInfo. Both public
 * methods pass their result through JSON so that it can be returned as the caller's generic TResp
 * type.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using RalmeNix.DBCommon.Resource.Condition;
using RalmeNix.DBCommon.Resource.Condition.Enum;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.Public;
using MelroRex.LaunchUtils;

namespace RalmeNix.DBCommon.Resource
{
  internal class BookAccess
  {
    /// <summary>
    /// Returns false with "userAccount is empty" for a null or empty account, and "req is wrong"
    /// when req is not a GetAllBookListReq. On success resp holds one page of books plus the total
    /// number of matching rows, with resultCode 0.
    /// </summary>
    internal bool GetAllBookList<TReq, TResp>(string userAccount, TReq req, out TResp resp, out string returnMsg, bool isOnline)
    {
      if (string.IsNullOrEmpty(userAccount))
      {
        resp = default(TResp);
        returnMsg = "userAccount is empty";
        return false;
      }

      var queryReq = req as GetAllBookListReq;
      if (queryReq != null)
      {
        var bookListRsp = new GetAllBookListRsp { bookList = new System.Collections.Generic.List<BookInfo>() };
        string sql;
        SQLiteParameter[] parms;
        // The built SQL is kept after this read, because the count query below reuses it.
        GetQueryBookSql(userAccount, queryReq, out sql, out parms, isOnline);
        using (IDataReader reader = SQLiteHelper.ExecuteReader(sql, parms))
        {
          while (reader != null && reader.Read())
          {
            // Each row only points at a JSON file on disk; a row whose file is missing or
            // unreadable adds no book to the page.
            var pathToJson = ObjectConvertHelper.GetString(reader["JsonPath"]);
            if (System.IO.File.Exists(pathToJson))
            {
              var book = JsonHelper.ReadObject<JsonModel.Book.GetBookAllPage.GetBookAllPageResp>(pathToJson);
              if (book != null)
              {
                var bookinfo = TransformBook(book);
                bookListRsp.bookList.Add(bookinfo);
              }
            }
          }

          if (reader != null)
          {
            reader.Close();
            reader.Dispose();
          }
        }

        // Cuts the SQL at its last " LIMIT " so the count covers every matching row rather than
        // one page. For example, "... ORDER BY X ASC LIMIT 20 OFFSET 40" becomes "... ORDER BY X
        // ASC" inside SELECT COUNT(*). GetQueryBookSql always appends a LIMIT clause, so the
        // search finds one. The total counts rows even when their JSON file is absent.
        var countSql = string.Format("SELECT COUNT(*) FROM ({0})", sql.Substring(0, sql.LastIndexOf(" LIMIT ", StringComparison.Ordinal)));
        var totalNum = 0;
        // Only the account parameter is bound here, matching the single parameter GetQueryBookSql
        // creates.
        using (IDataReader reader = SQLiteHelper.ExecuteReader(countSql, new SQLiteParameter("@in_UserAccoount", userAccount)))
        {
          if (reader != null && reader.Read())
          {
            totalNum = Convert.ToInt32(reader[0]);
          }
        }
        bookListRsp.totalNum = totalNum.ToString(CultureInfo.InvariantCulture);
        bookListRsp.serverResult = new ServerResult { resultCode = 0 };

        // Serializing and then deserializing converts the concrete response into whatever type the
        // caller asked for as TResp.
        var json = JsonConvertUtils.ObjToJson(bookListRsp, false);
        resp = JsonConvertUtils.JsonToObject<TResp>(json);
        returnMsg = string.Empty;
        return true;
      }

      resp = default(TResp);
      returnMsg = "req is wrong";
      return false;
    }

    /// <summary>
    /// Looks up the JSON path for the request's bookId, restricted to sub content type "10001", the
    /// same type the list query filters on. On success resultMessage carries the lookup's message.
    /// On any failure (wrong request type, failed lookup, missing or unreadable file) resp is
    /// default and returnMsg is overwritten with "req is wrong".
    /// </summary>
    internal bool GetBookCatalogList<TReq, TResp>(string userAccount, TReq req, out TResp resp, out string returnMsg)
    {
      var catalogListReq = req as JsonModel.Book.GetBookCatalogList.GetBookCatalogListReq;
      string pathToJson;
      if (catalogListReq != null && new ResourceAccess().GetJsonByResourceIdAndSubContentTypes(catalogListReq.bookId, "10001", userAccount, out pathToJson, out returnMsg, true))
      {
        if (System.IO.File.Exists(pathToJson))
        {
          var book = JsonHelper.ReadObject<JsonModel.Book.GetBookAllPage.GetBookAllPageResp>(pathToJson);
          if (book != null)
          {
            var json = new JsonModel.Book.GetBookCatalogList.GetBookCatalogListRsp
            {
              bookCatalog = TransformBookCatalog(book.bookCatalog),
              serverResult = new ServerResult { resultCode = 0, resultMessage = returnMsg }
            }.ObjToJson(false);

            resp = JsonConvertUtils.JsonToObject<TResp>(json);
            return true;
          }
        }
      }

      resp = default(TResp);
      returnMsg = "req is wrong";
      return false;
    }

    /// <summary>
    /// 构造课本查询SQL
    /// </summary>
    private void GetQueryBookSql(string userAccount, GetAllBookListReq req, out string sql, out SQLiteParameter[] parms, bool isOnline)
    {
      // Appends the SQL in a fixed order: the base filters, then the condition fragments, then
      // share range, then the online filter, then ORDER BY, and LIMIT/OFFSET last. GetAllBookList
      // depends on LIMIT being the final clause.
      var sb = new StringBuilder();
      sb.Append("SELECT * FROM T_RESOURCE");
      sb.Append(" WHERE UserAccoount=@in_UserAccoount AND PortalName='getBookAllPage'");

      sb.Append(" AND SubContentType IN ('10001') AND IsCanQuery = 1");

      if (req.searchConditionList != null && req.searchConditionList.Any())
      {
        foreach (var condition in req.searchConditionList)
        {
          // Each fragment returned by ConditionUtils is appended as is, so it must carry its own
          // leading " AND ".
          var whereCondition = ConditionUtils.GetQueryCondition(condition, SearchResourceType.Book);
          sb.Append(whereCondition);
        }
      }

      if (!string.IsNullOrEmpty(req.sectionIds))
      {
        // A non-empty comma list in sectionIds becomes an extra IN condition on the key
        // "sectionId", built the same way as the other search conditions.
        var sectionIds = ConditionUtils.GetQueryCondition(new SearchCondition { value = req.sectionIds, @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.In), key = "sectionId" }, SearchResourceType.Book);
        sb.Append(sectionIds);
      }


      // For isQueryBaseBook, "0" keeps ShareRange '2' and "2" keeps ShareRange '9'. Any other
      // value, including null, adds no share-range filter.
      if (req.isQueryBaseBook == "0")
      {
        sb.Append(" AND ShareRange='2'");
      }
      else if (req.isQueryBaseBook == "2")
      {
        sb.Append(" AND ShareRange='9'");
      }

      // When isOnline is true, only rows with UnSyncTimes greater than 0 are returned.
      if (isOnline)
      {
        sb.Append(" AND UnSyncTimes > 0");
      }
      

      if (req.orderMethodList != null)
      {
        var orderMethod = req.orderMethodList;
        // The request's field name is mapped to a column name. An unknown field, or a method that
        // is neither Asc nor Desc, leaves the query with no ORDER BY.
        var fieldName = ConditionKeyUtils.GetConditionKey(orderMethod.field, SearchResourceType.Book);

        if (!string.IsNullOrEmpty(fieldName))
        {
          if (orderMethod.Method == EnumUtils.EnumToString(OrderMethod.MethodEnum.Asc))
          {
            sb.Append(string.Format(" ORDER BY {0} ASC", fieldName));
          }

          if (orderMethod.Method == EnumUtils.EnumToString(OrderMethod.MethodEnum.Desc))
          {
            sb.Append(string.Format(" ORDER BY {0} DESC", fieldName));
          }

        }

      }

      // Defaults to page 1 with 20 rows per page. Each value is replaced only when its string
      // parses as an integer, so a bad pageNo still uses the default numPerPage and the reverse.
      int pageNo = 1;
      int numPerPage = 20;

      if (req.pagination != null)
      {
        int parsed;
        if (Int32.TryParse(req.pagination.pageNo, out parsed))
        {
          pageNo = parsed;
        }
        if (Int32.TryParse(req.pagination.numPerPage, out parsed))
        {
          numPerPage = parsed;
        }
      }

      // For example, pageNo 3 with numPerPage 20 gives "LIMIT 20 OFFSET 40".
      sb.Append(string.Format(" LIMIT {0} OFFSET {1}", numPerPage, (pageNo - 1) * numPerPage));


      parms = new SQLiteParameter[]
                {
                   new SQLiteParameter("@in_UserAccoount", userAccount),                               
                };

      sql = sb.ToString();
    }

    /// <summary>
    /// Flattens a stored book page into a list entry and returns null when the input or its
    /// bookCatalog is null. creatorId uses the catalog's creator, or the top-level creatorId when
    /// that is null. isDownload is always "1". bookImage1 is bookId followed directly by
    /// versionNum, so "B1" and "3" give "B13".
    /// </summary>
    private BookInfo TransformBook(JsonModel.Book.GetBookAllPage.GetBookAllPageResp bookAllPage)
    {
      if (bookAllPage == null || bookAllPage.bookCatalog == null)
      {
        return null;
      }


      return new BookInfo
       {
         bookId = bookAllPage.bookCatalog.bookId,
         bookName = bookAllPage.bookCatalog.bookName,
         epubType = bookAllPage.bookCatalog.epubType,
         subjectId = bookAllPage.bookCatalog.subjectId,
         subjectName = bookAllPage.bookCatalog.subjectName,
         paragraphId = bookAllPage.bookCatalog.paragraphId,
         paragraphName = bookAllPage.bookCatalog.paragraphName,
         gradeId = bookAllPage.bookCatalog.gradeId,
         gradeName = bookAllPage.bookCatalog.gradeName,
         termId = bookAllPage.bookCatalog.termId,
         termName = bookAllPage.bookCatalog.termName,
         status = bookAllPage.bookCatalog.status,
         statusName = bookAllPage.bookCatalog.statusName,
         creatorId = bookAllPage.bookCatalog.creator ?? bookAllPage.creatorId,
         shareRange = bookAllPage.bookCatalog.shareRange,
         shareRangeName = bookAllPage.bookCatalog.shareRangeName,
         versionNum = bookAllPage.versionNum,
         isDownload = "1",
         bookImage1 = bookAllPage.bookCatalog.bookId + bookAllPage.versionNum,
         creatorName = bookAllPage.CreatorName
       };
    }

    /// <summary>
    /// Copies the catalog's classification fields and rebuilds catalogList entry by entry, so the
    /// response shares no lists with the loaded book. bookId, bookName, epubType and creator are
    /// not copied. A null catalogList stays null, and a null catalog returns null.
    /// </summary>
    private BookInfo TransformBookCatalog(BookInfo bookCatalog)
    {
      if (bookCatalog == null)
      {
        return null;
      }
      var newCatalog = new BookInfo();
      // 课本信息
      newCatalog.subjectId = bookCatalog.subjectId;
      newCatalog.subjectName = bookCatalog.subjectName;
      newCatalog.paragraphId = bookCatalog.paragraphId;
      newCatalog.paragraphName = bookCatalog.paragraphName;
      newCatalog.gradeId = bookCatalog.gradeId;
      newCatalog.gradeName = bookCatalog.gradeName;
      newCatalog.termId = bookCatalog.termId;
      newCatalog.termName = bookCatalog.termName;
      newCatalog.status = bookCatalog.status;
      newCatalog.statusName = bookCatalog.statusName;
      newCatalog.contentKey = bookCatalog.contentKey;
      newCatalog.shareRange = bookCatalog.shareRange;
      newCatalog.shareRangeName = bookCatalog.shareRangeName;
      newCatalog.lastPrepareCatalogId = bookCatalog.lastPrepareCatalogId;
      if (bookCatalog.catalogList != null)
      {
        newCatalog.catalogList = new System.Collections.Generic.List<CatalogInfo>();
        foreach (var catalog in bookCatalog.catalogList)
        {
          newCatalog.catalogList.Add(TransformBookCatalogInfo(catalog));
        }

      }
      return newCatalog;
    }

    /// <summary>
    /// Copies one catalog node, and for knowledge items keeps only their id and name. The node
    /// itself must not be null, because its fields are read with no check.
    /// </summary>
    private CatalogInfo TransformBookCatalogInfo(CatalogInfo catalogInfo)
    {
      var newCat = new CatalogInfo();
      newCat.catalogId = catalogInfo.catalogId;
      newCat.catalogName = catalogInfo.catalogName;
      newCat.parentCatalogId = catalogInfo.parentCatalogId;
      newCat.keyWord = catalogInfo.keyWord;
      newCat.isLeaf = catalogInfo.isLeaf;
      newCat.isPrepare = catalogInfo.isPrepare;
      newCat.pageNum = catalogInfo.pageNum;

      if (catalogInfo.knowledgeInfoList != null)
      {
        newCat.knowledgeInfoList = new System.Collections.Generic.List<KnowledgeInfo>();
        foreach (var item in catalogInfo.knowledgeInfoList)
        {
          newCat.knowledgeInfoList.Add(new KnowledgeInfo
          {
            knowledgeId = item.knowledgeId,
            knowledgeName = item.knowledgeName
          });
        }
      }
      return newCat;
    }
  }
}
