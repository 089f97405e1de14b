/*
 * Declares a question-import entry point with two overloads: one also takes a file path. Both are
 * owned by a Window and take a QuestionChapterParam. A factory hands the service out.
 */
using AddinService.Model.Paper;
using System.Windows;
using RalmeNix.Core.Interface.Addin;

namespace AddinService.Interface.QuestionImport
{  
    public interface IQuestionImportService
    {
        void StartQuestionImport(Window owner, QuestionChapterParam param);

        void StartQuestionImport(Window owner, string file, QuestionChapterParam param);
    }

    public interface IQuestionImportServiceFactory : IServiceFactoryBase
    {
        IQuestionImportService GetQuestionImportService();
    }
}
