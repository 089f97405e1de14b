/*
 * Declares the learn-to-practice view and creation of an intelligence book for a BookInfo.
 */
using RalmeNix.JsonModel.Book.GetAllBookList;
using System.Windows;

namespace AddinService.Interface.LearnToPractice
{
    public interface ILearnToPracticeService
    {
        void ShowLearnToPraceticeView(Window parentWindow);
        /// <summary>
        /// Returns a bool and gives the response and an error message through out parameters.
        /// </summary>
        bool CreateIntelligence(BookInfo bookInfo, string type, out RalmeNix.JsonModel.IntelligenceLearnTest.NewIntelligenceBook.NewIntelligenceBookResp resp, out string errorMessage);
    }
}
