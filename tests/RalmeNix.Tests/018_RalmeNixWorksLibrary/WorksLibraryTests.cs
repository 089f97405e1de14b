using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using AddinService.Interface.WorksLibrary;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.WorksLibrary.Evaluate;
using RalmeNix.Tests.BusinessLaunchCommon;
using RalmeNix.WorksLibrary.Helper;
using RalmeNix.WorksLibrary.ViewModel;
using Xunit;

namespace RalmeNix.Tests.WorksLibrary
{
    // Not reachable here (each class holds WPF-typed fields or reads its texts through a
    // FrameworkElement, which Mono cannot load): upload with its file, size, compression and Excel
    // checks (UploadWorksViewModel), evaluate and comment (WorksEvaluateViewModel,
    // WorksResultDetailViewModel), ranking (ClassWorkRankViewModel's constructor reads the work types'
    // texts; WorksRankingViewModel), the class list (ClassWorksViewModel) and the task result views.
    [Collection("UserDB")]
    public class WorksLibraryTests
    {
        [Fact]
        public void LoaderFindsTheAddinAndItsFactoryInBinAddin()
        {
            var meta = BuiltAddins.Scan(typeof(IWorksServiceFactory));

            Assert.Equal("RalmeNix.WorksLibrary", meta.Name);
            var assembly = Assembly.LoadFile(meta.FullPath);
            Assert.IsAssignableFrom<IAddIn>(assembly.CreateInstance(meta.AddinClass));
            Assert.Single(BuiltAddins.FactoryClasses(assembly, typeof(IWorksServiceFactory)));
        }

        [Fact]
        public void PersonalWorksListAsksForTheTeachersCatalogsAndWorksAndMapsThem() => LaunchDomain.Run(() =>
        {
            using (var portal = new LaunchPortal())
            {
                portal.Reply("getPicAndCatalog", "{\"totalPicNum\":\"1\",\"pictureCatalogList\":[" +
                    "{\"catalogId\":\"c1\",\"catalogName\":\"Art\",\"parentCatalogId\":\"0\",\"catalogType\":\"2\",\"isDefault\":\"0\"}," +
                    "{\"catalogId\":\"c2\",\"catalogName\":\"Sketches\",\"parentCatalogId\":\"c1\",\"catalogType\":\"2\",\"isDefault\":\"0\"}," +
                    "{\"catalogId\":\"t1\",\"catalogName\":\"Task\",\"parentCatalogId\":\"0\",\"catalogType\":\"3\",\"isDefault\":\"0\"}]," +
                    "\"pictureInfoList\":[{\"picId\":\"p1\",\"picName\":\"Budget\",\"picUrl\":\"works/budget.xlsx\",\"resourceType\":\"6\",\"snapshotUrl\":\"null\",\"creatorName\":\"Li\"}]}");
                var vm = new PersonalWorksViewModel();

                vm.ReloadClassWorks();
                for (var i = 0; i < 100 && !vm.MyWorksList.Any(w => w.Id == "myShare"); i++)
                    Thread.Sleep(50);

                var calls = portal.Calls("getPicAndCatalog");
                Assert.All(calls, c => Assert.Contains("\"catalogType\":\"2\"", c.Body));
                Assert.Contains(calls, c => c.Body.Contains("\"catalogId\":\"0\"") && c.Body.Contains("\"pageNum\":\"1\""));
                // The tree leaves task folders out and hangs each folder under its parent, then "my share".
                Assert.Equal(new[] { "c1", "myShare" }, vm.PersonalGalleryLevelInfoList.Select(c => c.Id));
                Assert.Equal("c2", Assert.Single(vm.PersonalGalleryLevelInfoList[0].ChildLevelList).Id);
                // The list shows the root's folders, then its works (a document without a snapshot gets its type's icon).
                Assert.Equal(new[] { "c1", "t1", "p1", "myShare" }, vm.MyWorksList.Select(w => w.Id));
                var work = vm.MyWorksList[2];
                Assert.False(work.IsCatalog);
                Assert.Equal("EvaluatePic/excel.png", work.SnapshotUrl);
                Assert.Equal("works/budget.xlsx", work.SourceFileRemotePath);
            }
        });

        [Fact]
        public void ScrollingToTheEndAsksForTheNextPageWhileWorksAreMissingWhateverTheFoldersShown() => LaunchDomain.Run(() =>
        {
            using (var portal = new LaunchPortal())
            {
                portal.Reply("getPicAndCatalog", "{\"pictureCatalogList\":[" +
                    "{\"catalogId\":\"c1\",\"catalogName\":\"Art\",\"parentCatalogId\":\"0\",\"catalogType\":\"2\",\"isDefault\":\"0\"}]," +
                    "\"pictureInfoList\":[{\"picId\":\"p1\",\"picName\":\"A\",\"picUrl\":\"works/a.png\",\"resourceType\":\"1\"}," +
                    "{\"picId\":\"p2\",\"picName\":\"B\",\"picUrl\":\"works/b.png\",\"resourceType\":\"1\"}," +
                    "{\"picId\":\"p3\",\"picName\":\"C\",\"picUrl\":\"works/c.png\",\"resourceType\":\"1\"}]}");
                var vm = new PersonalWorksViewModel();
                vm.ResourcePaperInfo.PageSize = "2";

                vm.ReloadClassWorks();
                for (var i = 0; i < 100 && !vm.MyWorksList.Any(w => w.Id == "myShare"); i++)
                    Thread.Sleep(50);
                vm.PagEndAction();

                // Two of three works are shown beside two folders, so the third is asked for on page 2.
                Assert.Contains(portal.Calls("getPicAndCatalog"), c => c.Body.Contains("\"pageNum\":\"2\""));
            }
        });

        [Fact]
        public void LikeAddsAThumbsUpCommentOfTheTeacherAndUnlikeDeletesItById() => LaunchDomain.Run(() =>
        {
            using (var portal = new LaunchPortal())
            {
                portal.Context.CurrentLoginUser = new LoginResp { UserInfo = new UserInfo { userAccount = "t001" } };
                portal.Reply("addPictureComment", "{\"commentId\":\"k9\"}");
                pictureCommentResp resp;

                Assert.True(CommonHelper.CancelOrAddComment("p1", null, out resp));
                Assert.True(CommonHelper.CancelOrAddComment("p1", "k9", out resp, true));

                var like = Assert.Single(portal.Calls("addPictureComment")).Body;
                Assert.Contains("\"picId\":\"p1\"", like);
                Assert.Contains("\"contentType\":\"2\"", like);
                Assert.Contains("\"content\":\"true\"", like);
                Assert.Contains("\"creatorId\":\"t001\"", like);
                Assert.Contains("\"commentId\":\"k9\"", Assert.Single(portal.Calls("deletePictureComment")).Body);
            }
        });

        [Fact]
        public void RecommendSendsTheWorkAndItsStateAndAnEmptyStateSendsNothing() => LaunchDomain.Run(() =>
        {
            using (var portal = new LaunchPortal())
            {
                string msg;

                Assert.True(CommonHelper.ModifyPictureRecommend("p1", "1", out msg));
                Assert.False(CommonHelper.ModifyPictureRecommend("p1", "", out msg));

                var body = Assert.Single(portal.Calls("modifyPictureRecommend")).Body;
                Assert.Contains("\"picId\":\"p1\"", body);
                Assert.Contains("\"type\":\"1\"", body);
                Assert.Contains("\"resourceType\":\"1\"", body);
            }
        });
    }
}
