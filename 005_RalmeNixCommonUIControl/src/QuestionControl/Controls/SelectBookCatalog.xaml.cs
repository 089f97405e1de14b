/*
 * Code-behind for a popup where the user picks a book, browses its catalog tree and builds a list
 * of chosen chapters. Each chosen leaf node is kept in two parallel collections: SelectCatalog
 * holds the tree nodes shown in itemCatalog, and SelectChapterList holds matching
 * PropertyInfoModel entries. The add, remove and clear handlers keep both lists in step. Changes
 * to the study factor push grade, subject, term and section filters into the view model and reload
 * the books. Save and Cancel record the outcome in BSave and then close the popup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.XPath;
using AddinService.EventArgs.CommonUIControl;
using AddinService.Model;
using RalmeNix.CommonUIControl.PropertyControl;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;
using BookInfo = RalmeNix.JsonModel.Book.GetAllBookList.BookInfo;


namespace RalmeNix.CommonUIControl.QuestionControl.Controls
{
    /// <summary>
    /// SelectBookCatalog.xaml 的交互逻辑
    /// </summary>
    public partial class SelectBookCatalog
    {
        private SelectBookCatalogViewModel SelectBookCatalogVM;
        /// <summary>
        /// Static, so it is shared by every instance. OnLoaded hands it to the view model and
        /// clicking a book overwrites it, so a reopened dialog starts from the last book picked.
        /// </summary>
        public static BookInfo CurrentSelectBook = new BookInfo();

        private bool _bSave;
        /// <summary>
        /// This is true only after Save and false after Cancel. The caller reads it once the popup
        /// has closed.
        /// </summary>
        public bool BSave
        {
            get { return _bSave; }
            set { _bSave = value; }
        }
        public string SectionId;
        public string SubjectId;
        public string GradId;
        public string TermId;
        /// <summary>
        /// This is bound to itemCatalog on load and must stay aligned with SelectChapterList. Each
        /// entry is a leaf node whose catalogName already carries the "Book/" prefix.
        /// </summary>
        public ObservableCollection<BookCatalogNode> SelectCatalog = new ObservableCollection<BookCatalogNode>();
        public ObservableCollection<PropertyInfoModel> SelectChapterList = new ObservableCollection<PropertyInfoModel>();

        public SelectBookCatalog(SelectBookCatalogViewModel selectBookCatalogVM)
        {
            InitializeComponent();
            SelectBookCatalogVM = selectBookCatalogVM;
            DataContext = SelectBookCatalogVM;
            Loaded += SelectBookCatalog_Loaded;
        }

        private void SelectBookCatalog_Loaded(object sender, RoutedEventArgs e)
        {
            // Setting the context to null and then back to the same collection forces the binding
            // to refresh even though the instance has not changed.
            itemCatalog.DataContext = null;
            itemCatalog.DataContext = SelectCatalog;

            if (SelectBookCatalogVM != null && SelectBookCatalogVM.CatalogList!=null)
            {
                // The catalog and the edition are cleared so the tree starts empty until OnLoaded
                // refreshes it for the current book.
                SelectBookCatalogVM.CatalogList.Clear();
                SelectBookCatalogVM.CurSelEdition = string.Empty;
            }

            var style = TryFindResource("P_CheckBoxPlain") as Style;
            SelectControl.CheckBoxStyle = style;
        }

        /// <summary>
        /// Skipped in the designer. It copies the static book into the view model, loads the book
        /// list, marks that book as selected and rebuilds its catalog tree.
        /// </summary>
        private void SelectBookCatalog_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            var t = this.DataContext as SelectBookCatalogViewModel;
            if (t != null)
            {
                t.CurSelectBook = CurrentSelectBook;
                t.GetBookDataForSelectCourse();
                if (t.CurSelectBook != null)
                {
                    t.CurSelectBook.isSelect = true;
                }

                t.RefrashBookCatalog(t.CurSelectBook);
            }

            SelectBookCatalogVM.CurSelectBook = CurrentSelectBook;
        }
        /// <summary>
        /// Every book is unselected first, so at most one book ends up with isSelect true.
        /// </summary>
        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            //改变书本选中状态
            if (SelectBookCatalogVM.BookList != null)
            {
                foreach (var item in SelectBookCatalogVM.BookList)
                {
                    item.isSelect = false;
                }
            }

            if (sender is Grid && SelectBookCatalogVM != null)
            {
                // The clicked Grid's DataContext must be a BookInfo. Otherwise CurSelectBook
                // becomes null while CurrentSelectBook keeps its previous value.
                SelectBookCatalogVM.CurSelectBook = (sender as Grid).DataContext as BookInfo;
                if (SelectBookCatalogVM.CurSelectBook != null)
                {
                    SelectBookCatalogVM.CurSelectBook.isSelect = true;
                    CurrentSelectBook = SelectBookCatalogVM.CurSelectBook;
                }
                SelectBookCatalogVM.RefrashBookCatalog(SelectBookCatalogVM.CurSelectBook);
            }
        }

        private void Save_OnClick(object sender, RoutedEventArgs e)
        {
            BSave = true;
            AiPopupWin.Close();
        }

        private void Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            BSave = false;
            AiPopupWin.Close();
        }

        /// <summary>
        /// Both lists are emptied together so the tree selection and the chapter entries stay
        /// aligned.
        /// </summary>
        private void Clear_OnClick(object sender, RoutedEventArgs e)
        {
            if (SelectCatalog != null )
            {
                SelectCatalog.Clear();
            }
            //属性下面的已选章节
            if (SelectChapterList != null)
            {
                SelectChapterList.Clear();
            }
        }

        private void BookCatalogTree_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            AddSelectNode();
        }

        private void BtnAdd_OnClick(object sender, RoutedEventArgs e)
        {
            AddSelectNode();
        }

        /// <summary>
        /// Only leaf nodes (no child Nodes) can be added, at most 15 in total. A node whose
        /// catalogId is already listed is ignored.
        /// </summary>
        private void AddSelectNode()
        {
            if ( BookCatalogTree.SelectedItem == null)
                return;
            var tvi = (BookCatalogNode) BookCatalogTree.SelectedItem;
            if (tvi == null || tvi.Nodes.Count > 0)
            {
                return;
            }
            var BookName = CurrentSelectBook.bookName;
            if (tvi.Nodes.ToString() == "0")
            {
                return;
            }

            if (SelectCatalog.Count >= 15)
            {
                return;
            }
            if (SelectCatalog.Any(item => tvi.CatalogNode.catalogId == item.CatalogNode.catalogId)) return;

            // Example: with book "Math", a node named "Math/Unit 1" yields chapterName "Unit 1",
            // and "Unit 1" yields "Unit 1" as well. The PropertyInfoModel therefore always gets
            // the bare chapter name.
            var prefix = BookName + "/";
            var chapterName = tvi.CatalogNode.catalogName ?? string.Empty;
            if (chapterName.StartsWith(prefix))
            {
                chapterName = chapterName.Substring(prefix.Length);
            }

            //属性控件已选章节
            var model = new PropertyInfoModel
            {
                BookId = CurrentSelectBook.bookId,
                BookName = CurrentSelectBook.bookName,
                ChapterName = chapterName,
                DictId = tvi.CatalogNode.catalogId,
                DictName = chapterName,
                PropertyFactor = PropertyFactorEnum.ChapterFactor
            };
            // The book name is written into the tree node itself, so the same node shows as
            // "Book/Chapter" in the selection list; picking it again after removal keeps a single
            // prefix.
            tvi.CatalogNode.catalogName = prefix + chapterName;
            // The BookId is stored on the node so BtnRemove_OnClick can find the matching chapter
            // entry by BookId and catalogId.
            tvi.BookId = CurrentSelectBook.bookId;

            SelectCatalog.Add(tvi);
            SelectChapterList.Add(model);
        }

        private void SelectControl_OnStudyFactorChanged(object sender, RoutedPropertyChangedEventArgs<StudyFactorChangedArgs> e)
        {
            // Only the null check uses the options. The filter values themselves come from
            // e.NewValue, each list joined into one string by StringUtils.ListConvertString before
            // GetBookData reloads the books.
            var ee = SelectControl.GetOptions();
            if (ee != null && SelectBookCatalogVM!=null)
            {
                SelectBookCatalogVM.CurSelGrade=new JsonModel.ResourceOperate.CustomComboBoxItem("grade", StringUtils.ListConvertString(e.NewValue.GradeList.ToArray()));
                SelectBookCatalogVM.CurSelSubject = new JsonModel.ResourceOperate.CustomComboBoxItem("subject", StringUtils.ListConvertString(e.NewValue.SubjectList.ToArray()));
                SelectBookCatalogVM.CurSelTerm = new JsonModel.ResourceOperate.CustomComboBoxItem("term", StringUtils.ListConvertString(e.NewValue.TermList.ToArray()));
                SelectBookCatalogVM.CurSelSection = new JsonModel.ResourceOperate.CustomComboBoxItem("section", StringUtils.ListConvertString(e.NewValue.SectionsList.ToArray()));
                SelectBookCatalogVM.GetBookData();
            }

        }

        /// <summary>
        /// Removes every node selected in itemCatalog, together with its chapter entry.
        /// </summary>
        private void BtnRemove_OnClick(object sender, RoutedEventArgs e)
        {
            if (SelectCatalog == null || SelectCatalog.Count <= 0)
            {
                return;
            }
            // 避免删除语句从头到尾删去时报越界错误，需要反向循环来自后向前移去
            for (int i = itemCatalog.SelectedItems.Count - 1; i >= 0; i--)
            {
                var item = (BookCatalogNode)itemCatalog.SelectedItems[i];
                SelectCatalog.Remove(item);
                if (item != null && SelectChapterList != null)
                {
                    // An entry matches only when both the book id and the catalog id agree,
                    // because different books may reuse catalog ids.
                    var list = SelectChapterList.Where(o => o.BookId == item.BookId && item.CatalogNode != null && o.DictId == item.CatalogNode.catalogId).ToList();
                    if (list.Any())
                    {
                        // Only the first match is removed. AddSelectNode rejects duplicate catalog
                        // ids, so one entry per node is the normal case.
                        SelectChapterList.Remove(list[0]);
                    }
                }
            }
        }
    }
}
