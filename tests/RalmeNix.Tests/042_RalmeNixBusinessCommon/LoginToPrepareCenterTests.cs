using System.Linq;
using System.Reflection;
using System.Threading;
using AddinService.Enum.Business;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Book.GetLastTeachmaterial;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.Teach.getAllClassList;
using Xunit;

namespace RalmeNix.Tests.BusinessLaunchCommon
{
    /// <summary>
    /// From a good login to the prepare centre's home page against the portal stand-in with its shipped
    /// data, as 053's LoginCallBack goes on: the dictionaries, the login stage, then the data the home
    /// page asks for (its view models hold WPF types, so their services are called here as they call them).
    /// </summary>
    [Collection("UserDB")]
    public class LoginToPrepareCenterTests
    {
        [Fact]
        public void AGoodLoginLoadsTheDictionariesLogsInAndReachesTheHomePagesBookAndClass() => LaunchDomain.Run(() =>
        {
            using (var portal = new LaunchPortal())
            {
                var factory = BusinessLaunchCommonFactory.GetInstance();
                LauchProcessControl.LauchProcessControlStart();
                foreach (var wpfPart in new[] { "languagePart", "routeCommandPart" })
                    LauchProcessControl.RemovePart(typeof(LauchProcessControl).GetField(wpfPart, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
                string error;
                Assert.True(LauchProcessControl.LoadingSystem(portal.Context, out error), error);

                LoginResp user = null;
                using (var done = new ManualResetEventSlim())
                {
                    factory.GetCceLoginService().PrepareLogin("teacher01", "secret", "org01", (resp, ex) => { user = resp; done.Set(); });
                    Assert.True(done.Wait(60000), "no login answer");
                }
                Assert.Equal(0, user.serverResult.resultCode);
                portal.Context.CurrentLoginUser = user;
                portal.Context.IsLicenseExpired = true; // no licence value in the reply

                var dictionary = factory.GetDictionaryConstValueService();
                dictionary.InitDictionaryConst(portal.Context);
                var section = Assert.Single(dictionary.GetAllSectionSubject());
                Assert.Equal(SubjectType.Mathematics, dictionary.GetSubjectTypeById(section.subjectList.Single().subjectId));
                Assert.True(LauchProcessControl.LoginSystem(portal.Context, out error), error);

                // The book catalogue opens the first recent book (its chapters' model, getBookAllPage's, holds a WPF field).
                GetLastTeachmaterialRsp books;
                Assert.True(factory.GetJsonDataService<GetLastTeachmaterialReq, GetLastTeachmaterialRsp>().GetJsonData(new GetLastTeachmaterialReq(), out books));
                var book = books.bookList.Single();
                Assert.Equal(section.sectionId, book.paragraphId);
                Assert.Equal(SubjectType.Mathematics, dictionary.GetSubjectTypeById(book.subjectId));

                // The class list: a class of the teacher's, whose section the class login finds its subjects in.
                GetAllClassListResp classes;
                Assert.True(factory.GetJsonDataService<GetAllClassListReq, GetAllClassListResp>().GetJsonData(new GetAllClassListReq { userName = user.UserInfo.userAccount }, out classes));
                Assert.Equal(section.sectionId, classes.teachingClassList.Single().schoolSection);
            }
        });
    }
}
