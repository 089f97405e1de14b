/*
 * Loads a book's catalog from the base service and turns its flat list of entries into a tree for
 * binding. GetBookCatalog wraps each returned entry in a BookCatalogNode. It clears the parent id
 * of entries that hang directly under the book, so they become roots, and hands the list to Bind.
 * Bind attaches every other entry to its parent, which FindDownward finds by catalogId, and
 * returns only the roots.
 */
using System;
using System.Collections.Generic;
using AddinService.Model;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Book.GetBookCatalogList;
using RalmeNix.JsonModel.Book.GetAllBookList;
using System.Linq.Expressions;

namespace RalmeNix.Paper.Function
{
    public class SelectBookHelp
    {
        /// <summary>
        /// 通过基础服务查询课本目录
        /// </summary>
        /// <param name="selBook"></param>
        /// <returns></returns>
        public static List<BookCatalogNode> GetBookCatalog(BookInfo selBook)
        {
            // This list is returned empty in four cases: the book or its id is null, the request
            // fails, or the server reports a nonzero result code.
            List<BookCatalogNode> bindingDataCatalogs = new List<BookCatalogNode>();
            if (selBook != null)
            {
                var request = new GetBookCatalogListReq();
                if (selBook.bookId != null)
                {
                    request.bookId = selBook.bookId;
                    GetBookCatalogListRsp rsp;
                    if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetBookCatalogListReq, GetBookCatalogListRsp>().GetJsonData(request, out rsp, true))
                    {
                        return bindingDataCatalogs;
                    }
                    if (rsp.serverResult.resultCode == 0)
                    {
                        var nodes = new List<BookCatalogNode>();
                        if (rsp.bookCatalog.catalogList != null)
                        {
                            for (int i = 0; i < rsp.bookCatalog.catalogList.Count; i++)
                            {
                                BookCatalogNode node = new BookCatalogNode()
                                {
                                    CatalogNode = rsp.bookCatalog.catalogList[i],
                                    BookId = selBook.bookId
                                };
                                // Top-level entries name the book itself as parent, and blanking
                                // it is what makes Bind treat them as roots.
                                if (node.CatalogNode.parentCatalogId == selBook.bookId)
                                {
                                    node.CatalogNode.parentCatalogId = "";
                                }
                                nodes.Add(node);
                            }
                        }

                        bindingDataCatalogs = Bind(nodes, selBook.bookId);
                    }
                    else
                    {
                        Console.WriteLine("GetBookCatalogList:{0}!", rsp.serverResult.resultMessage);
                    }
                }
                else
                {
                    Console.WriteLine("GetBookCatalogList:发生异常!");
                }
            }
            return bindingDataCatalogs;
        }

        /// <summary>
        /// 将一个列表绑定成多级树
        /// </summary>
        /// <param name="nodes"></param>
        /// <returns></returns>
        public static List<BookCatalogNode> Bind(List<BookCatalogNode> nodes, string bookId = "")
        {
            // Entries with an empty parent id become roots, and the rest are added to their
            // parent's Nodes. The parent is searched in the full flat list, so its position in
            // that list does not matter. For entries A (no parent), B (parent A) and C (parent B),
            // the result is [A], with B under A and C under B. An entry whose parent id matches no
            // catalogId is dropped.
            var result = new List<BookCatalogNode>();

            for (int i = 0; i < nodes.Count; i++)
            {
                if (string.IsNullOrEmpty(nodes[i].CatalogNode.parentCatalogId))
                {
                    nodes[i].BookId = bookId;
                    result.Add(nodes[i]);
                }
                else
                {
                    var n = FindDownward(nodes, nodes[i].CatalogNode.parentCatalogId, bookId);

                    if (n != null)
                    {
                        nodes[i].BookId = bookId;
                        n.Nodes.Add(nodes[i]);
                        // A node that receives a child gets IsLeaf set to Visible.
                        n.IsLeaf = System.Windows.Visibility.Visible;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 递归查找查找
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        private static BookCatalogNode FindDownward(List<BookCatalogNode> nodes, string id, string bookId = "")
        {
            if (nodes == null) return null;

            // Depth first: each node is compared before its descendants, and the first catalogId
            // match wins.
            foreach (var node in nodes)
            {
                if (node.CatalogNode.catalogId == id)
                {
                    node.BookId = bookId;
                    return node;
                }

                // The recursive call passes an empty bookId, and the match is given bookId here on
                // the way back up.
                var n = FindDownward(node.Nodes, id, "");
                if (n != null)
                {
                    n.BookId = bookId;
                    return n;
                }
            }

            return null;
        }
    }
}
