using System;
using System.Linq;
using System.Reflection;
using AddinService.Interface.PrepareLesson;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.PrepareLesson.FunctionClass;
using RalmeNix.Tests.BusinessLaunchCommon;
using Xunit;
using static AddinService.Interface.CoreService;

namespace RalmeNix.Tests.PrepareLesson
{
    // The task-editing views of the prepare-lesson add-in are gone and nobody asks its factory for a
    // member (CoreService.PrepareLessonFactory has no caller): what stays is the factory the add-in
    // registers and the details of a prepare-lesson resource. 016 reaches those through
    // ResourcePrepareLessonDetail.GetResourceInfo, which takes 014's ResourceInfo (a WeakReferencePlus<Window>
    // field, not loadable under Mono); it hands the id to the helper run here. Addin.Start merges the
    // WPF language dictionary before it registers the factory, so the registration is made as it makes it.
    [Collection("UserDB")]
    public class PrepareLessonAddinTests
    {
        [Fact]
        public void LoaderFindsTheAddinAndTheProgramGetsItsFactoryOnceRegistered() => LaunchDomain.Run(() =>
        {
            var meta = BuiltAddins.Scan(typeof(IPrepareLessonServiceFactory));

            Assert.Equal("PrepareLesson", meta.Name);
            var assembly = Assembly.LoadFile(meta.FullPath);
            Assert.IsAssignableFrom<IAddIn>(assembly.CreateInstance(meta.AddinClass));
            var factoryClass = BuiltAddins.FactoryClasses(assembly, typeof(IPrepareLessonServiceFactory)).Single();
            CoreFactory.GetInstance().RegisterServiceFactory(() => (IPrepareLessonServiceFactory)Activator.CreateInstance(factoryClass));
            Assert.IsType(factoryClass, PrepareLessonFactory);
        });

        [Fact]
        public void DetailsAskForThePrepareLessonByIdAndAnEmptyIdAsksNothing() => LaunchDomain.RunInCopy(() =>
        {
            using (var portal = new LaunchPortal())
            {
                portal.Reply("queryPrepareLessonDetail", "{\"prepareLesson\":{\"prepareLessonId\":\"p7\",\"subjectName\":\"Math\"}}");
                string err;

                var detail = PrepareLessonViewModeHelp.GetPrepareLessonDetail("p7", out err);

                Assert.Equal("Math", detail.prepareLesson.subjectName);
                Assert.Contains("\"prepareLessonId\":\"p7\"", Assert.Single(portal.Calls("queryPrepareLessonDetail")).Body);
                Assert.Null(PrepareLessonViewModeHelp.GetPrepareLessonDetail("", out err));
                Assert.Single(portal.Calls("queryPrepareLessonDetail"));
            }
        });
    }
}
