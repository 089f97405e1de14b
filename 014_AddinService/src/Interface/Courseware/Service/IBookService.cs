/*
 * Declares book page lookup and two book-selection views.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using AddinService.EventArgs.CommonUIControl;
using RalmeNix.JsonModel.Book.GetAllBookList;

namespace AddinService.Interface.Courseware.Service
{
    public interface IBookService
    {
        /// <summary>
        /// The page image path is returned only through jpgFile.
        /// </summary>
        void GetPagePath(string bookId, int pageNum, out string jpgFile);

        /// <summary>
        /// GetAddCustomizeBookView takes the same three parameters, with the same defaults.
        /// </summary>
        UserControl GetSwitchBookView(ObservableCollection<BookInfo> RecentBooks, bool isIntelligenceTestSelecteBook = false, StudyFactorChangedArgs currentSearchCondition = null);

        UserControl GetAddCustomizeBookView(ObservableCollection<BookInfo> RecentBooks, bool isIntelligenceTestSelecteBook = false, StudyFactorChangedArgs currentSearchCondition = null);
    }
}
