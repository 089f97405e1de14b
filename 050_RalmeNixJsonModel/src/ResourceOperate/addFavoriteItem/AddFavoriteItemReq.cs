/*
 * Request body for the addFavoriteItem portal: a list of Favoriteitem entries plus an operation
 * flag and a chapter ID.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.ResourceOperate.addFavoriteItem
{
    [Portal(ProtalName = "addFavoriteItem")]
   public class AddFavoriteItemReq:IReqBase
    {
        private List<Favoriteitem> _favoriteitemlist;
        public List<Favoriteitem> favoriteitemlist
        {
            // Never returns null: an unset or null-assigned list is replaced by a new empty list
            // on first read, so callers can Add directly.
            get { return _favoriteitemlist ?? (_favoriteitemlist = new List<Favoriteitem>()); }
            set { _favoriteitemlist = value; }
        }
       
        /// <summary>
        /// 是否操作标志
        /// </summary>
        public string isFavorite { get; set; }
        
        public string chapterId{get;set;}
    }

    /// <summary>
    /// One object to favorite, identified by type and code.
    /// </summary>
    public class Favoriteitem
    {
        public string objecttype { get; set; }

        public string objectcode { get; set; }

        public string directoryId { get; set; }

        /// <summary>
        /// 资源细类
        /// </summary>
        public string subContentType { get; set; }
    }
}
