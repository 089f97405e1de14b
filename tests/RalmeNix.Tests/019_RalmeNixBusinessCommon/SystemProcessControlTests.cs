using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AddinService.Enum;
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using AddinService.Model.Runtime;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.RunTimeProcessPart;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.System.getVncInfo;
using RalmeNix.TeacherCenter;
using RalmeNix.Tests.BusinessFramework;
using Xunit;

namespace RalmeNix.Tests.BusinessCommon
{
    /// <summary>
    /// The class-time chain SystemProcessControl in the program's own mode (053: Client, Normal), as
    /// the teacher centre (011) runs it with the context it takes over from the prepare centre, against
    /// the stand-in's shipped data: the class shell check (ClassShellPart), the classroom XMPP check
    /// (XmppPart, no XMPP server here), the answer keypads (AnswerDevicePart, on the keypad kit's
    /// stand-in: no station) and the teacher's class logout (UserPart). The screen,
    /// projection and remote desk parts need Windows or an add-in and are not built here; the
    /// teacher's class login, the teaching window (011) and the prepare centre's (051) are WPF.
    /// </summary>
    [Collection("UserDB")]
    public class SystemProcessControlTests : IClassFixture<PortalFixture>
    {
        private readonly PortalFixture portal;

        public SystemProcessControlTests(PortalFixture portal)
        {
            this.portal = portal;
            ServerLinkHelper.CanLinkToService = true;
        }

        private string Call(string portalName)
        {
            var deadline = DateTime.Now.AddSeconds(30);
            while (!portal.Host.Requests.Any(r => r.Path.EndsWith("/" + portalName)) && DateTime.Now < deadline)
                Thread.Sleep(100);
            return portal.Host.Requests.Single(r => r.Path.EndsWith("/" + portalName)).Body;
        }

        [Fact]
        public void AClassStartsInTheClientModeWithTheClassShellCheckAndFinishesWithTheTeachersLogout()
        {
            portal.Context.SystemModel = SystemModels.Client;
            portal.Context.TeachModel = TeachModel.Normal;
            portal.Context.VncInfo = new ObjVNC { classId = "class01", width = 1920, height = 1080 };
            portal.Context.CurrentLoginUser.UserInfo.scheduleId = "schedule01";
            TeacherCenterBootstrapper.InitContextFromPrepare(new StartTeachingEventArgs { Context = portal.Context, TeachingLessonPackage = new LessonPackageInfo() });
            var teacher = TeacherCenterBootstrapper.TeacherContext;
            // UserPart's login step and its reply's handler read 019's language keys (WPF): it joins
            // for the finish only.
            var parts = new List<object> { new ClassShellPart(), new XmppPart(), new AnswerDevicePart() };
            try
            {
                var args = new StartTeachingEventArgs { Context = teacher, TeachingLessonPackage = teacher.CurrentLessonPackage };
                Assert.True(SystemProcessControl.StartTeaching(args, out RuntimeErrorInfo error), error.ErrorMessage);
                Assert.Contains("\"classId\":\"class01\"", Call("getCurriculumWeekInfo"));

                parts.Add(new UserPart());
                Assert.True(SystemProcessControl.FinishClass(teacher, out string message));
                Assert.Contains("\"scheduleId\":\"schedule01\"", Call("pcTeachingLogout"));
            }
            finally
            {
                foreach (var part in parts)
                {
                    SystemProcessControl.RemovePart(part);
                    LauchProcessControl.RemovePart(part);
                }
            }
        }

        [Fact]
        public void AClassStartsOnAMachineWithoutAKeypadStationWithTheRemoteDesksShippedPort()
        {
            // The class card's start button (051 TeachClassViewModel, WPF) asks the keypad service
            // for a station and starts the class in the callback, which the kit answers at once;
            // the start then reads the remote desk's port for the class login.
            var keypad = BusinessFactory.GetInstance().GetAnswerDeviceService();
            var stations = new List<bool>();
            keypad.TryConnectStation(stations.Add);
            Assert.Equal(new[] { false }, stations);
            Assert.Equal(5900, SystemConstValue.Remote_Port);
        }
    }
}
