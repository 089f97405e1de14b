/*
 * Epub 2.0 view model that fills in three base-class loading hooks: the current page's image, a
 * background pass that fetches hotspot XML and images for every other page, and the current page's
 * embedded hotspots. Each hook records that its stage is finished by OR-ing a flag into the shared
 * _eLoadData, even when there is nothing to load. The flag is set on early exits and inside
 * download callbacks, never before the asynchronous work ends. A downloaded image replaces a
 * page's bookImg with the returned string, and the previous value moves into RemoteImge.
 */
#region 命名空间引用

using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.Courseware.Interface;
using RalmeNix.Courseware.Service;
using PageInfo = RalmeNix.JsonModel.Book.GetAllBookList.PageInfo;
using MelroRex.LaunchUtils;
using System;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;

#endregion

namespace RalmeNix.Courseware.ViewModel
{
    /// <summary>
    /// 备课准备Epub2.0日志视图模型
    /// </summary>
    // The editor of an epub2 courseware, opened by ICourcewareService.ShowCourseWare.
    [ResourceContract(TypeHot = HotType.EpubPreLog, ShowType = ResourceShowType.Default, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.Animation, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    public class Epub2PrepareLogViewModel : EpubPrepareLogViewModelBase
    {
        #region 虚方法

        /// <summary>
        /// 下载图片文件
        /// </summary>
        protected override void DownLoadImg()
        {
            // With no page or no image name there is nothing to fetch, so the LoadBookPage stage
            // is marked finished at once rather than left pending.
            if (null == CurPageInfo || string.IsNullOrEmpty(CurPageInfo.bookImg))
            {
                _eLoadData |= LoadDataEnum.LoadBookPage;
                return;
            }

            try
            {
                #region epub2.0书页图片下载

                var bookId = ContextService.AddInDataCtx.CurrentCourseware.bookId;
                string str = BusinessCommon.ServerConfig.ServerUriService.GetServerEpubUri(bookId, CurPageInfo.bookImg);

                if (!str.ToLower().StartsWith("http://") && FileUtils.Exists(str) &&
                    CurPageInfo.bookImg != BookService._fakePage)
                {
                    _eLoadData |= LoadDataEnum.LoadBookPage;
                    return;
                }
                // Rewrites BookService._fakePage in place, so this comparison and the one in
                // GetPageBuf see the backslash form. For example, "img/blank.png" becomes
                // "img\blank.png".
                BookService._fakePage = BookService._fakePage.Replace('/', '\\');
                // For the placeholder page, the image location is rebuilt from RemoteImge so the
                // real page is requested instead of the placeholder.
                if (CurPageInfo.bookImg == BookService._fakePage)

                    CurPageInfo.bookImg = BusinessCommon.ServerConfig.ServerUriService.GetServerEpubUri(bookId,
                        CurPageInfo.RemoteImge);

                BookService.DownLoadBookPage(bookId, CurPageInfo,
                                             delegate(string s, PageInfo p)
                                             {
                                                 // The stage is marked finished whether or not the
                                                 // download returned a path.
                                                 _eLoadData |= LoadDataEnum.LoadBookPage;

                                                 // The result is applied only if CurPageInfo is still
                                                 // the page that was requested. If the current page
                                                 // has changed since, that page is left untouched.
                                                 if (p == CurPageInfo)
                                                 {
                                                     if (!string.IsNullOrEmpty(s))
                                                     {
                                                         // The old location moves into RemoteImge before
                                                         // bookImg takes the returned string. This is the
                                                         // value the placeholder branch reads back later.
                                                         CurPageInfo.RemoteImge = (string)ObjectUtils.Copy(CurPageInfo.bookImg);
                                                         CurPageInfo.bookImg = s;
                                                         RaisePropertyChanged("CurPageInfo");
                                                     }
                                                 }

                                                 string strDnLocalPath = string.Empty;
                                                 // Reads CurPageInfo when the callback runs, which
                                                 // may differ from p. The completion callback is
                                                 // empty, so the result is not checked here.
                                                 BookService.DownloadHotXmlFile(bookId, CurPageInfo,
                                                                                ref strDnLocalPath,
                                                                                delegate(bool b1, string s1, object o)
                                                                                {

                                                                                });
                                             }, StrContentkey);

                #endregion
            }
            catch (Exception ex)
            {
                // Exceptions from resolving the URI or starting the download are logged and
                // swallowed, so the caller goes on.
                Log.Write(Log.LogType.Error, "备课书本页下载出错：" + ex, "", "");
            }
        }

        /// <summary>
        /// 获取当前书本所有页
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="indx"></param>
        protected override void GetPageBuf(string bookId, int indx)
        {
            // The chain re-checks IsDownloadingBuf at every step. Clearing it stops the pass
            // before the next page.
            if (!IsDownloadingBuf)
                return;

            // Walks PageList from indx one page at a time and clears IsDownloadingBuf after the
            // last page. For example, with 3 pages and index 1 current: page 0 downloads, its
            // callback moves to 1, which is skipped, then 2 downloads, and index 3 ends the pass.
            if (PageList != null && PageList.Count > 0 && indx < PageList.Count)
            {
                var pg = PageList[indx];
                // The current page is skipped because DownLoadImg already loads it.
                if (pg == CurPageInfo)
                {
                    GetPageBuf(bookId, indx + 1);
                }
                else
                {
                    #region 加载热点XML

                    string strDnLocalPath = string.Empty;
                    // The hotspot XML request is not waited on; the image request starts right
                    // after it.
                    BookService.DownloadHotXmlFile(bookId, pg, ref strDnLocalPath,
                                                   delegate(bool b1, string s1, object o)
                                                   {

                                                   });
                    #endregion

                    #region 加载图片
                    // Compares against _fakePage in whatever form it holds at that moment.
                    if (pg.bookImg == BookService._fakePage)
                        pg.bookImg = BusinessCommon.ServerConfig.ServerUriService.GetServerEpubUri(bookId, pg.RemoteImge); 

                    // The next page is requested only from this callback, so the pages download in
                    // sequence, not in parallel.
                    BookService.DownLoadBookPage(bookId, pg,
                                                 delegate(string s1, PageInfo pageInfo)
                                                 {
                                                     if (pageInfo == pg)
                                                     {
                                                         if (!string.IsNullOrEmpty(s1))
                                                         {
                                                             pg.RemoteImge = (string)ObjectUtils.Copy(pg.bookImg);
                                                             pg.bookImg = s1;
                                                         }
                                                     }
                                                     // The pass moves on whether or not this page's image
                                                     // arrived.
                                                     GetPageBuf(bookId, indx + 1);
                                                 }, StrContentkey);
                    #endregion
                }
            }
            else
                IsDownloadingBuf = false;
        }

        /// <summary>
        /// 获取内嵌热点列表
        /// </summary>
        protected override void GetInternalHot(bool bShowPage = false)
        {
            // Clearing the list first keeps the previous page's hotspots from showing on a newly
            // displayed page.
            if (bShowPage)
                InternalHotList.Clear();

            // Without an XML URL, listeners are still told to show the page, and the LoadPageXml
            // stage is marked finished.
            if (null == CurPageInfo || string.IsNullOrEmpty(CurPageInfo.xmlFileUrl))
            {
                if (bShowPage)
                {
                    IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
                    messangerService.GetMessanger().NotifyColleagues("ShowPageInfo");
                }

                _eLoadData |= LoadDataEnum.LoadPageXml;
                return;
            }

            string strbookId = ContextService.AddInDataCtx.CurrentCourseware.bookId;
            string strDnLocalPath = string.Empty;
            // strDnLocalPath is filled through the ref argument. The callback captures the
            // variable, so it reads the value held when the callback runs.
            BookService.DownloadHotXmlFile(strbookId, CurPageInfo, ref strDnLocalPath,
                                           delegate(bool isSuccess, string s, object arg3)
                                           {
                                               _eLoadData |= LoadDataEnum.LoadPageXml;
                                               if (bShowPage)
                                               {
                                                   IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
                                                   // With bShowPage set, "ShowPageInfo" is sent here
                                                   // and again after the list is replaced. Only the
                                                   // second message follows the new hotspots.
                                                   messangerService.GetMessanger().NotifyColleagues("ShowPageInfo");
                                               }

                                               if (isSuccess)
                                               {
                                                   // Replaces the whole list with hotspots parsed from
                                                   // the downloaded XML for this page number. On
                                                   // failure, the cleared or earlier list stays.
                                                   InternalHotList = BookService.GetinlayHotPoint(strbookId, System.Convert.ToInt32(CurPageInfo.pageNum), strDnLocalPath);
                                               }

                                               if (bShowPage)
                                               {
                                                   IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
                                                   messangerService.GetMessanger().NotifyColleagues("ShowPageInfo");
                                               }
                                           });
        }

        #endregion
    }
}
