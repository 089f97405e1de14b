/*
 * Holds one node of the class gallery catalog tree, with ChildLevelList holding child nodes of the
 * same type so a whole hierarchy nests under one root. ParentCatalogid, IsSelected, IsExpanded,
 * isLeaf, catalogPicCount and ChildLevelList call the inherited RaisePropertyChanged when set. Id,
 * Name, isDefault and CatalogType store their value without any notification. The constructor only
 * keeps the optional catalog it receives in selectCatalog, which defaults to null.
 */
using RalmeNix.LaunchMVVM.Model;
using System.Collections.ObjectModel;

namespace RalmeNix.JsonModel.WorksLibrary
{
    //班级图库管理
    public class ClassGalleryLevelInfo : RalmeNix.LaunchMVVM.ViewModel.ViewModelBase
    {
        private string _isDefault;//是否为默认目录，0不是，1是
        private string id;
        private string parentCatalogid;
        private string name;
        private ClassGalleryLevelInfo selectCatalog;
        private bool isSelected;
        private bool isExpanded;
        /// <summary>
        /// The picture count is kept as a string, so any numeric use needs parsing first.
        /// </summary>
        private string _catalogPicCount;
        /// <summary>
        /// Starts null and is never created here, so readers must check for null before walking
        /// children; assigning a new collection raises ChildLevelList, while adds to an existing
        /// one rely on the collection's own change events.
        /// </summary>
        private ObservableCollection<ClassGalleryLevelInfo> childLevelList;
        public ClassGalleryLevelInfo(ClassGalleryLevelInfo selectCatalog = null)
        {
            this.selectCatalog = selectCatalog;
        }
        /// <summary>
        /// Defaults to true and is not derived from ChildLevelList, so a node reports itself as a
        /// leaf until a caller sets false, even when children are attached.
        /// </summary>
        private bool _isLeaf = true;
        public bool isLeaf
        {
            get { return _isLeaf; }
            set { _isLeaf = value; RaisePropertyChanged("isLeaf"); }
        }
        /// <summary>
        /// 是否为默认目录，0不是，1是
        /// </summary>
        public string isDefault
        {
            get { return _isDefault; }
            set { _isDefault = value; }
        }

        /// <summary>
        /// catalogId
        /// </summary>
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// parentCatalogId
        /// </summary>
        public string ParentCatalogid
        {
            get { return parentCatalogid; }
            set { parentCatalogid = value; RaisePropertyChanged("ParentCatalogid"); }
        }


        /// <summary>
        /// catalogName
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// 是否被选中
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; RaisePropertyChanged("IsSelected"); }
        }
        private string catalogType;

        public string CatalogType
        {
            get { return catalogType; }
            set { catalogType = value; }
        }
        /// <summary>
        /// 是否被打开
        /// </summary>
        public bool IsExpanded
        {
            get { return isExpanded; }
            set { isExpanded = value; RaisePropertyChanged("IsExpanded"); }
        }

        /// <summary>
        /// 目录下图片数量
        /// </summary>
        public string catalogPicCount
        {
            get { return _catalogPicCount; }
            set { _catalogPicCount = value; RaisePropertyChanged("catalogPicCount"); }
        }

        /// <summary>
        /// 子目录
        /// </summary>
        public ObservableCollection<ClassGalleryLevelInfo> ChildLevelList
        {
            get { return childLevelList; }
            set { childLevelList = value; RaisePropertyChanged("ChildLevelList"); }
        }
    }
}
