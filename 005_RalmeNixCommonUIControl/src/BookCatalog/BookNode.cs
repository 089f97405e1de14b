/*
 * Models one entry of the book catalog tree: it wraps a CatalogInfo, keeps its child and parent
 * links, and holds the selection and expansion flags the tree view binds to. Most properties are
 * stored through ModelBase's keyed values. Selecting a node also expands its parent, so
 * CheckChildNode's selection ends up visible.
 */
using System.Collections.Generic;
using System.Windows;

using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.LaunchMVVM.Model;


namespace RalmeNix.CommonUIControl.BookCatalog
{
    public class BookNode : ModelBase
    {
        public BookNode()
        {
            // Children start as an empty list, so Bind can add to Nodes without a null check.
            Nodes = new List<BookNode>();
            CatalogNode = new CatalogInfo();
            CatalogNode.catalogName = "";
            // Starts Collapsed; Bind changes it to Visible once the node gets a child.
            IsLeaf = Visibility.Collapsed;
        }
        public CatalogInfo CatalogNode
        {
            get { return GetValue<CatalogInfo>("CatalogNode"); }
            set { SetValue("CatalogNode", value); }
        }

        /// <summary>
        /// Filled by Bind; CheckChildNode and FindDownward walk it.
        /// </summary>
        public List<BookNode> Nodes
        {
            get { return GetValue<List<BookNode>>("Nodes"); }
            set { SetValue("Nodes", value); }
        }
        /// <summary>
        /// Set by Bind; stays null for root nodes.
        /// </summary>
        public BookNode Parent
        {
            get { return GetValue<BookNode>("Parent"); }
            set { SetValue("Parent", value); }
        }

        public bool IsSelected
        {
            get { return GetValue<bool>("IsSelected"); }
            set
            {
                SetValue("IsSelected", value);
                if (Parent != null)
                {
                    // Only the direct parent is expanded here; CheckChildNode also expands every
                    // node it passes on the way down.
                    Parent.IsExpanded = true;
                }
            }
        }

        public bool IsExpanded
        {
            get { return GetValue<bool>("IsExpanded"); }
            set { SetValue("IsExpanded", value); }
        }
        /// <summary>
        /// 是否存在云资源
        /// </summary>
        public bool IsExistCloudResource
        {
            get { return GetValue<bool>("IsExistCloudResource"); }
            set { SetValue("IsExistCloudResource", value); }
        }
        public Visibility IsLeaf
        {
            // The value is stored under the key "IsLeaf", so property change notices use that
            // name.
            get { return GetValue<Visibility>("IsLeaf"); }
            set { SetValue("IsLeaf", value); }
        }
        /// <summary>
        /// 是否代表书的标题项
        /// </summary>
        public bool IsBook { get; set; }
        public string BookId { get; set; }
        public string BookName { get; set; }
        public string BookImage { get; set; }
    }
}
