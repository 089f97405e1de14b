using System.Reflection;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.MicroCurriculum.FunctionClass;
using RalmeNix.Tests.BusinessLaunchCommon;
using Xunit;

namespace RalmeNix.Tests.MicroCurriculum
{
    // Not reachable here: the task result, its answer list and its discussion (their view models hold
    // Visibility and view fields, which Mono cannot load), and the resource converter and the details
    // loader, which take 014's ResourceInfo (a WeakReferencePlus<Window> field). The task player finds
    // the result view through the derive-class cache 025 writes from this add-in's types; that scan
    // loads WPF types and runs on Windows only.
    [Collection("UserDB")]
    public class MicroCurriculumTests
    {
        [Fact]
        public void LoaderKeysTheFactorylessAddinByItsAssemblyNameSoTheScansCanStartIt()
        {
            RalmeNix.Core.CoreFactory.GetInstance().GetAddinLoader().LoadAddIn(BuiltAddins.Folder, true);
            var meta = RalmeNix.Core.CoreFactory.GetInstance().ManifestMetaProvide().GetManifestMetaList()["RalmeNix.MicroCurriculum"] as IManifestMeta;

            Assert.NotNull(meta);
            Assert.IsAssignableFrom<IAddIn>(Assembly.LoadFile(meta.FullPath).CreateInstance(meta.AddinClass));
        }

        [Fact]
        public void DetailsAskForTheMicroCourseByIdAndAnEmptyIdAsksNothing() => LaunchDomain.Run(() =>
        {
            using (var portal = new LaunchPortal())
            {
                portal.Reply("getMicroCourse", "{\"microCourse\":{\"microCourseId\":\"m7\",\"subjectName\":\"Math\"}}");
                string err;

                var detail = MicroCourseViewModeHelp.GetMicroCourseDetail("m7", out err);

                Assert.Equal("Math", detail.microCourse.subjectName);
                Assert.Contains("\"microCourseId\":\"m7\"", Assert.Single(portal.Calls("getMicroCourse")).Body);
                Assert.Null(MicroCourseViewModeHelp.GetMicroCourseDetail("", out err));
                Assert.Single(portal.Calls("getMicroCourse"));
            }
        });
    }
}
