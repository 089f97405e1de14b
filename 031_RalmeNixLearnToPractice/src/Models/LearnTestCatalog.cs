using System.Collections.ObjectModel;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.LearnToPractice.Models
{
    /// <summary>
    /// One node of the practice book's catalog tree: a chapter of the book, or a knowledge point
    /// bound to a chapter (IsKnowledge; its ParentCatalogId is the owning chapter).
    /// </summary>
    public class LearnTestCatalog : ModelBase
    {
        private bool _isSelected;
        private bool _isExpanded;
        private ObservableCollection<LearnTestCatalog> _childrenLearnTestCatalogs;

        /// <summary>
        /// 目录Id，知识点节点为知识点Id
        /// </summary>
        public string CatalogId { get; set; }

        public string CatalogName { get; set; }

        /// <summary>
        /// 上级目录Id，知识点节点为所属章节Id
        /// </summary>
        public string ParentCatalogId { get; set; }

        public string ParentCatalogName { get; set; }

        /// <summary>
        /// 目录层级，第一级为1
        /// </summary>
        public int Level { get; set; }

        public bool IsLeaf { get; set; }

        /// <summary>
        /// 章节下已绑定知识点
        /// </summary>
        public bool HasKnowledge { get; set; }

        /// <summary>
        /// 是否是知识点节点
        /// </summary>
        public bool IsKnowledge { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        /// <summary>
        /// 下级目录或知识点
        /// </summary>
        public ObservableCollection<LearnTestCatalog> ChildrenLearnTestCatalogs
        {
            get { return _childrenLearnTestCatalogs ?? (_childrenLearnTestCatalogs = new ObservableCollection<LearnTestCatalog>()); }
            set
            {
                _childrenLearnTestCatalogs = value;
                RaisePropertyChanged("ChildrenLearnTestCatalogs");
            }
        }
    }
}
