using System;
using System.Linq;
using System.Reflection;
using AddinService.Interface.Paper;
using RalmeNix.Core;
using Xunit;
using static AddinService.Interface.CoreService;

namespace RalmeNix.Tests.Paper
{
    // Every job of the paper add-in holds 050's paper and question models (PaperModel, PaperLevel and the
    // question detail carry Visibility fields Mono cannot load), its views and view models, its
    // StringKey (a FrameworkElement) or the WPF message box: creating, saving and publishing a paper
    // (PaperConvert, PaperValidate, PublishPaperViewModel), smart organising (SmartOrganizeConditionsViewModel),
    // the game template rules (GameExerciseValidate.ValidateQuestion), the answer statistics and comparison
    // (StudentPaperReslutViewModel, StudentAnswerComparedConvert) and the homework list (HomeWorkMainViewModel)
    // are read, not run here; so is the paper service itself, whose methods name WPF types (Mono cannot
    // lay out its class). What runs: the program's way to the part, the factory its callers (002, 031,
    // 036, 052) get from CoreService.PaperFactory once the loader has found the add-in.
    public class PaperAddinTests
    {
        [Fact]
        public void CoreServiceHandsOutTheAddinsPaperFactoryAfterTheLoaderFindsIt()
        {
            var meta = BuiltAddins.Scan(typeof(IPaperServiceFactory));
            var factoryClass = BuiltAddins.FactoryClasses(Assembly.LoadFile(meta.FullPath), typeof(IPaperServiceFactory)).Single();
            // As Addin.Start registers it (Start loads its language through WPF first).
            CoreFactory.GetInstance().RegisterServiceFactory(() => (IPaperServiceFactory)Activator.CreateInstance(factoryClass));
            try
            {
                Assert.Equal("RalmeNix.Paper", meta.Name);
                Assert.Same(factoryClass, PaperFactory.GetType());
            }
            finally
            {
                CoreFactory.GetInstance().UnRegisterServiceFactory<IPaperServiceFactory>();
            }
        }
    }
}
