/*
 * Response for getFavoriteList: a list of favorite directory nodes plus the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.ResourceOperate.getFavoriteList
{
    [Portal(ProtalName = "getFavoriteList")]
  public class GetFavoriteListResp:IRespBase
    {
        private List<favorite> _favoriteList ;

        public List<favorite> favoriteList 
        { 
            get
            {
                // Lazily creates an empty list, so favoriteList never reads as null, even when the
                // JSON omits it or null is assigned.
                return _favoriteList ?? (_favoriteList = new List<favorite>());
            }
            set { _favoriteList = value; }
        }

        public ServerResult serverResult { get; set; }
    }

  /// <summary>
  /// One directory node; parentDirectoryId links it to its parent.
  /// </summary>
  public class favorite : ModelBase
  {
      /// <summary>
      /// 收藏ID
      /// </summary>
      public string favoriteId { get; set; }

      /// <summary>
      /// 父收藏id
      /// </summary>
      public string parentDirectoryId { get; set; }

      /// <summary>
      /// 收藏名称
      /// </summary>
      public string name { get; set; }

      
  }
}
