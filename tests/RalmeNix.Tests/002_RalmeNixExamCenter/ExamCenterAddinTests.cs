using System.Reflection;
using AddinService.Interface.ExamCenter;
using RalmeNix.Core.Interface.Addin;
using Xunit;

namespace RalmeNix.Tests.ExamCenter
{
    // The exam centre's jobs do not run under Mono: the exam list and the in-class report sit in view
    // models with Visibility fields, the theme book list's view model builds its filters through 005's
    // ResourcePropertyControl (a UserControl), the papers and results are 050 models with brush and
    // Visibility members, and the service returns a UserControl. 051 asks the factory for the exam tab;
    // the player (055) reaches its views by [ResourceContract]; the loader must find it in bin/Addin.
    public class ExamCenterAddinTests
    {
        [Fact]
        public void LoaderFindsTheAddinAndItsFactoryInBinAddin()
        {
            var meta = BuiltAddins.Scan(typeof(IExamCenterServiceFactory));

            Assert.Equal("RalmeNix.ExamCenter", meta.Name);
            var assembly = Assembly.LoadFile(meta.FullPath);
            Assert.IsAssignableFrom<IAddIn>(assembly.CreateInstance(meta.AddinClass));
            Assert.Single(BuiltAddins.FactoryClasses(assembly, typeof(IExamCenterServiceFactory)));
        }
    }
}
