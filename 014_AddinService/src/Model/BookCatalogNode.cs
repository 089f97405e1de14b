/*
 * A tree node for a book catalog that holds its catalog entry, its child nodes, a link to its
 * parent and tree view-state flags. Most properties live in the ModelBase store and are read and
 * written through GetValue/SetValue with string keys. Selecting a node also expands its direct
 * parent. A new node starts with an empty child list, a catalog entry whose name is an empty
 * string, and collapsed leaf visibility.
 */
using System.Collections.Generic;
using System.Windows;
using RalmeNix.JsonModel.Book;
using GetAllBookList = RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.LaunchMVVM.Model;

namespace AddinService.Model
{
    public class BookCatalogNode : ModelBase
    {

        public BookCatalogNode()
            : base()
        {
            // Nodes starts as an empty list so children can be added without a null check, but
            // Parent stays null until it is assigned.
            this.Nodes = new List<BookCatalogNode>();
            this.CatalogNode = new GetAllBookList.CatalogInfo();
            this.CatalogNode.catalogName = "";
            this.IsLeaf = Visibility.Collapsed;
        }
        public GetAllBookList.CatalogInfo CatalogNode
        {
            get { return GetValue<GetAllBookList.CatalogInfo>("CatalogNode"); }
            set { SetValue("CatalogNode", value); }
        }
        public List<BookCatalogNode> Nodes
        {
            get { return GetValue<List<BookCatalogNode>>("Nodes"); }
            set { SetValue("Nodes", value); }

        }
        public BookCatalogNode Parent
        {
            get { return GetValue<BookCatalogNode>("Parent"); }
            set { SetValue("Parent", value); }
        }
        public bool IsSelected
        {
            get { return GetValue<bool>("IsSelected"); }
            set
            {
                // Any assignment, true or false, sets the parent's IsExpanded to true. Only the
                // direct parent is affected, because the IsExpanded setter does not pass the
                // change up to the grandparent.
                SetValue("IsSelected", value);
                if (this.Parent != null) Parent.IsExpanded = true;
            }
        }
        public bool IsExpanded
        {
            get { return GetValue<bool>("IsExpanded"); }
            set { SetValue("IsExpanded", value); }
        }

        public Visibility IsLeaf
        {
            // The store key is "Visibility", not "IsLeaf", so any code that reads or writes that
            // key shares this slot.
            get { return GetValue<Visibility>("Visibility"); }
            set { SetValue("Visibility", value); }
        }

        public bool? IsSelectedForAsncyTree
        {
            get { return GetValue<bool?>("IsSelectedForAsncyTree"); }
            set { SetValue("IsSelectedForAsncyTree", value); }
        }

        public bool HasNoneQuestion
        {
            get { return GetValue<bool>("HasNoneQuestion"); }
            set { SetValue("HasNoneQuestion", value); }
        }

        /// <summary>
        /// IsBook, BookId and BookName are plain auto-properties, so they are not kept in the
        /// GetValue/SetValue store.
        /// </summary>
        public bool IsBook { get; set; }

        public string BookId { get; set; }

        //用于教学课本章标记 ，存储book名
        public string BookName { get; set; }
    }
}
