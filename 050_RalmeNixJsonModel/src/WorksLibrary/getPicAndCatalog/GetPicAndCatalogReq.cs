/*
 * Defines the getPicAndCatalog request and response. The request carries catalog, class, date,
 * name, paging and sort filters, all as strings. The response returns catalogs and pictures in two
 * separate lists plus a total picture count. Both lists are created on first read.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.WorksLibrary.getPicAndCatalog
{
     [Portal(ProtalName = "getPicAndCatalog")]
    public class GetPicAndCatalogReq : IReqBase
    {

         public string catalogId { get; set; }
         /// <summary>
         /// 目录类型：0我的图库；1班级图库
         /// </summary>
         public string catalogType { get; set; }

         public string classId { get; set; }
         /// <summary>
         /// 时间范围，today、week、month、custom（表示自定义）
         /// </summary>
         public string dateRange { get; set; }
         /// <summary>
         /// 结束时间，若为custom 格式[yyyy -MM-dd]
         /// </summary>
         public string endTime { get; set; }

         /// <summary>
         /// 开始时间，若为custom 格式[yyyy -MM-dd]
         /// </summary>
         public string startTime { get; set; }

         /// <summary>
         /// 图片名称，用来检索
         /// </summary>
         public string name { get; set; }

         /// <summary>
         /// 每页显示数量(-1表示全部)
         /// </summary>
         public string numPerPage { get; set; }

         /// <summary>
         /// 当前第几页
         /// </summary>
         public string pageNum { get; set; }
         /// <summary>
         /// 资源类型：默认为图片0
         /// </summary>
         public string resourceType { get; set; }

        /// <summary>
        /// 排序规则：0默认规则【目录名称拼音排序】；1目录时间顺序；2目录时间倒序
        /// </summary>
        public string sortOrder { get; set; }
    }

     [Portal(ProtalName = "getPicAndCatalog")]
     public class GetPicAndCatalogResp : IRespBase
     {
         /// <summary>
         /// The total is a string and needs parsing before any numeric use.
         /// </summary>
         public string totalPicNum{ get; set; }
         /// <summary>
         /// 服务端响应
         /// </summary>
         public ServerResult serverResult { get; set; }
         private List<ClassPictureCatalog> _pictureCatalogList;
         public List<ClassPictureCatalog> pictureCatalogList
         {
             // Creates and keeps an empty list on first read, so an absent JSON field, or a null
             // assigned later, reads back as an empty list rather than null.
             get { return _pictureCatalogList ?? (_pictureCatalogList=new List<ClassPictureCatalog>());}
             set { _pictureCatalogList=value; }
         }
         private List<PictureInfo> _pictureInfoList;
         public List<PictureInfo> pictureInfoList
         {
             // Same lazy creation as the catalog list, so callers can iterate without a null
             // check.
             get { return _pictureInfoList ?? (_pictureInfoList=new List<PictureInfo>());}
             set { _pictureInfoList=value; }
         }
     }

}
