using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AddinService.Enum;
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using AddinService.Interface.Context;
using AddinService.Interface.Runtime;
using AddinService.Model.Runtime;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.RunTimeProcessPart;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.JsonModel.System.getVncInfo;
using RalmeNix.Tests.BusinessFramework;
using Xunit;

namespace RalmeNix.Tests.BusinessCommon
{
    /// <summary>
    /// The class-time chain SystemProcessControl with 019's teacher part (UserPart: class login and
    /// logout) and recording parts around it; the screen, device and projection parts need Windows
    /// or a device and are not built here.
    /// </summary>
    [Collection("UserDB")]
    public class SystemProcessControlTests : IClassFixture<PortalFixture>
    {
        private readonly PortalFixture portal;

        public SystemProcessControlTests(PortalFixture portal)
        {
            this.portal = portal;
            portal.Context.TeachModel = TeachModel.Normal;
            portal.Context.SystemModel = SystemModels.Multimedia;
            portal.Context.VncInfo = new ObjVNC { classId = "class7" };
            portal.Context.CurrentLoginUser.UserInfo.scheduleId = "S9";
            ServerLinkHelper.CanLinkToService = true;
        }

        private sealed class Part : IStartTeachingPart, IFinishClassPart
        {
            private readonly List<string> log;
            private readonly string name;
            private readonly bool ok;

            public Part(List<string> log, string name, JobsPriority priority, bool ok)
            {
                this.log = log;
                this.name = name;
                this.ok = ok;
                StartTeachingPriority = FinishClassPriority = priority;
                SystemProcessControl.AddPart(this);
            }

            public JobsPriority StartTeachingPriority { get; set; }
            public JobsPriority FinishClassPriority { get; set; }

            public bool PartStartTeaching(StartTeachingEventArgs args, out RuntimeErrorInfo error)
            {
                log.Add("start " + name);
                error = new RuntimeErrorInfo { ErrorMessage = ok ? "" : name + " failed" };
                return ok;
            }

            public bool PartFinishClass(IContext context, out string errorMessage)
            {
                log.Add("finish " + name);
                errorMessage = ok ? "" : name + " failed";
                return ok;
            }

            public void Dispose()
            {
            }
        }

        [Fact]
        public void StartTeachingStopsAtTheFirstPartThatFailsAndHandsOnItsError()
        {
            var log = new List<string>();
            var shell = new Part(log, "shell", JobsPriority.Highest, false);
            var late = new Part(log, "late", JobsPriority.Lowest, true);
            var user = new UserPart();
            try
            {
                Assert.False(SystemProcessControl.StartTeaching(new StartTeachingEventArgs { Context = portal.Context }, out RuntimeErrorInfo error));

                Assert.Equal("shell failed", error.ErrorMessage);
                Assert.Equal(new[] { "start shell" }, log);
                Assert.DoesNotContain(portal.Host.Requests, r => r.Path.EndsWith("/pcTeachingLogin"));
            }
            finally
            {
                Remove(shell, late, user);
            }
        }

        [Fact]
        public void FinishClassRunsEveryPartInTurnAndLogsTheTeacherOut()
        {
            var log = new List<string>();
            var first = new Part(log, "first", JobsPriority.Highest, false);
            var last = new Part(log, "last", JobsPriority.Lowest, true);
            var user = new UserPart();
            try
            {
                Assert.False(SystemProcessControl.FinishClass(portal.Context, out string message));

                Assert.Equal(new[] { "finish first", "finish last" }, log);
                var deadline = DateTime.Now.AddSeconds(30);
                while (!portal.Host.Requests.Any(r => r.Path.EndsWith("/pcTeachingLogout")) && DateTime.Now < deadline)
                    Thread.Sleep(100);
                Assert.Contains("\"scheduleId\":\"S9\"", portal.Host.Requests.Single(r => r.Path.EndsWith("/pcTeachingLogout")).Body);
            }
            finally
            {
                Remove(first, last, user);
            }
        }

        private static void Remove(params object[] parts)
        {
            foreach (var part in parts)
            {
                SystemProcessControl.RemovePart(part);
                LauchProcessControl.RemovePart(part);
            }
        }
    }
}
