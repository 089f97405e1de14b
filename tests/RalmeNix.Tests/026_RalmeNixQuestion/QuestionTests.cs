using System.Reflection;
using AddinService.Interface.Question;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.JsonModel.Question.QuestionManager;
using Xunit;

namespace RalmeNix.Tests.Question
{
    // Only the add-in's loading runs under Mono. The question service (QuestionAddinService) hands
    // out WPF windows and controls: its interface names Window and UserControl, so Mono cannot load
    // it. The editor's reads and saves (getQuestionInfo, batchAddQuestion, modifyQuestion,
    // getTypeLevelLabelInfo) sit in PublishQuestionViewModel, which has a Visibility field; the
    // question DTOs (GetQuestionDetailResp.Question) and the book pages (CatalogInfo) a new question
    // takes its chapter from carry Visibility fields too; the validation reads 057's StringKey (a WPF
    // element). AddIn.Start merges its language dictionary through WPF before registering the factory.
    public class QuestionTests
    {
        [Fact]
        public void LoaderFindsTheAddinAndItsFactory()
        {
            var meta = BuiltAddins.Scan(typeof(IQuestionServiceFactory));

            Assert.Equal("RalmeNix.Question", meta.Name);
            var assembly = Assembly.LoadFile(meta.FullPath);
            Assert.IsAssignableFrom<IAddIn>(assembly.CreateInstance(meta.AddinClass));
            Assert.Single(BuiltAddins.FactoryClasses(assembly, typeof(IQuestionServiceFactory)));
        }

        [Fact]
        public void TheCallersModesAreTheOnesTheEditorSetsUp()
        {
            // A new question (058's create) is set up for None and shown for add; a question from a
            // paper, the courseware or the knowledge library is set up and shown for edit.
            Assert.Equal(new[] { QuestionType.add, QuestionType.add }, new[] { QuestionType.Wrong, QuestionType.None });
            Assert.All(new[] { QuestionType.TestPaper, QuestionType.QuestionPaperAdd, QuestionType.Courseware, QuestionType.LibaryManagerKnowledge },
                mode => Assert.Equal(QuestionType.edit, mode));
        }
    }
}
