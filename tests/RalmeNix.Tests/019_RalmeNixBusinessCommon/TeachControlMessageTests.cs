using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.JsonModel.System.getVncInfo;
using RalmeNix.Tests.BusinessFramework;
using Xunit;

namespace RalmeNix.Tests.BusinessCommon
{
    /// <summary>Classroom control messages (TeachControlMessageService): the requests it sends to the portal stand-in.</summary>
    [Collection("UserDB")]
    public class TeachControlMessageTests : IClassFixture<PortalFixture>
    {
        private readonly PortalFixture portal;

        public TeachControlMessageTests(PortalFixture portal)
        {
            this.portal = portal;
            portal.Context.VncInfo = new ObjVNC { classId = "class7" };
            portal.Context.CurrentLoginUser.UserInfo.scheduleId = "S9";
            ServerLinkHelper.CanLinkToService = true;
        }

        [Fact]
        public void ControlMessagesNameTheClassTheTeacherAndTheStudents()
        {
            var control = BusinessFactory.GetInstance().GeTeachControlMessageService();

            control.StartLockScreen();
            control.EndLockScreen();
            control.RandomName(new Dictionary<string, string> { { "s1", "Ann" }, { "s2", "Bo" } });
            control.CancelAllStudentProjection();

            var deadline = DateTime.Now.AddSeconds(30);
            while (portal.Host.Requests.Count(r => r.Path.EndsWith("/sendControlMessage")) < 4 && DateTime.Now < deadline)
                Thread.Sleep(100);
            var sent = portal.Host.Requests.Where(r => r.Path.EndsWith("/sendControlMessage")).Select(r => r.Body).ToList();
            Assert.Equal(4, sent.Count);
            Assert.Contains("\"messageType\":\"3\"", sent[0]);
            Assert.Contains("\"recipientType\":\"1\"", sent[0]);
            Assert.Contains("\"needReceipt\":\"0\"", sent[0]);
            Assert.Contains("\"teacherId\":\"teacher01\"", sent[0]);
            Assert.Contains("\"scheduleId\":\"S9\"", sent[0]);
            Assert.Contains("\"classId\":\"class7\"", sent[0]);
            Assert.Contains("\"messageType\":\"6\"", sent[1]);
            var picked = sent.Single(b => b.Contains("s1:Ann"));
            Assert.Contains("\"messageType\":\"85\"", picked);
            Assert.Contains("\"studentIdList\":[\"s1:Ann\",\"s2:Bo\"]", picked);
            var projection = sent.Single(b => b.Contains("\"flag\":"));
            Assert.Contains("\"messageType\":\"18\"", projection);
            Assert.Contains("\"flag\":\"1\"", projection);
        }
    }
}
