/*
 * Response that carries a class's catalogs and pictures together in one payload, plus the server
 * result and a string total. It has no Portal attribute.
 */
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.WorksLibrary.getClassRootPictures
{
    public class GetClassRootPicturesResp : IRespBase
    {
        private List<ClassPictureCatalog> _classPictureCatalogList;

        public List<ClassPictureCatalog> classPictureCatalogList
        {
            // Both list getters replace a null field with a stored empty list on first read, so
            // callers can enumerate either one without a null check.
            get { return _classPictureCatalogList ?? (_classPictureCatalogList = new List<ClassPictureCatalog>()); }
            set { _classPictureCatalogList = value; }
        }

        private List<PictureInfo> _pictureInfoList;

        public List<PictureInfo> pictureInfoList
        {
            get { return _pictureInfoList ?? (_pictureInfoList = new List<PictureInfo>()); }
            set { _pictureInfoList = value; }
        }


        public ServerResult serverResult { get; set; }
        public string totalRecord { get; set; }
    }
}
