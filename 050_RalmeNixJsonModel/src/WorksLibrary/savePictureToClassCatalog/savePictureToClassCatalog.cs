/*
 * Defines the savePictureToClassCatalog request, which pairs a list of catalog ids with a list of
 * pictures, and its response, which returns Catalog2Picture entries. It also defines
 * Catalog2Picture, which the shared-picture, move and remove requests use. Catalog2Picture
 * implements INotifyPropertyChanged itself; only picName and IsSelected raise it, and the other
 * fields are plain auto-properties.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using System.ComponentModel;

namespace RalmeNix.JsonModel.WorksLibrary.savePictureToClassCatalog
{
    [Portal(ProtalName = "savePictureToClassCatalog")]
    public class SavePictureToClassCatalogReq : IReqBase
    {
        public List<string> catalogIdList { get; set; }

        public List<PictureInfo> picInfoList { get; set; }
    }

    [Portal(ProtalName = "savePictureToClassCatalog")]
    public class SavePictureToClassCatalogResp : IRespBase
    {
        public List<Catalog2Picture> catalog2PictureList { get; set; }
        /// <summary>
        /// 服务端响应
        /// </summary>
        public ServerResult serverResult { get; set; }
    }

    public class Catalog2Picture : INotifyPropertyChanged
    {
        public string catalogId { get; set; }
        public string catalogName { get; set; }
        public string picId { get; set; }

        private string _picName;
        public string picName
        {
            get { return _picName; }
            set { _picName = value; RaisePropertyChanged("picName"); }
        }

        public string resourceType { get; set; }
        /// <summary>
        /// 上传学生名称（命名班级:需要客户端处理）
        /// </summary>
        public string className { get; set; }

        public string shareTime { get; set; }
        /// <summary>
        /// Explicitly false, the same as the bool default, so new entries start unselected.
        /// </summary>
        private bool isSelected=false;

        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; RaisePropertyChanged("IsSelected"); }
        }

        #region INotifyPropertyChanged 成员

        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached; otherwise raises with this object and the
        /// given name, which must match the property name exactly.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
