using System.Collections.Generic;
using System.Linq;
using agsXMPP;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.BusinessCommon.Xmpp;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.Tests.BusinessFramework;
using Xunit;

namespace RalmeNix.Tests.BusinessCommon
{
    /// <summary>
    /// XMPP presence and the heartbeat's message to oneself (XMPPService): the XMPP settings and the
    /// presence calls come from the portal stand-in, the connection is the agsXMPP stand-in.
    /// </summary>
    [Collection("UserDB")]
    public class XmppTests : IClassFixture<PortalFixture>
    {
        private readonly PortalFixture portal;

        public XmppTests(PortalFixture portal)
        {
            this.portal = portal;
            ServerLinkHelper.CanLinkToService = true;
            portal.Folder.Write("Data/getXmppInfo.json", "{\"xmppIp\":\"127.0.0.1\",\"xmppPort\":\"5333\",\"xmppUrl\":\"{self}xmpp\",\"xmppUser\":\"t01\",\"xmppPassword\":\"pw\"}");
            XmppBiz.GetXmppInfoReq(true);
        }

        // 011's student-status polling may still run a few seconds after its tests, on this host.
        private IEnumerable<PortalServer.PortalRequest> XmppRequests() => portal.Host.Requests.Where(r => r.Path.StartsWith("/xmpp/"));

        [Fact]
        public void AnAccountOnlineFromAnotherMachineAsksForAForcedLogin()
        {
            var xmpp = XMPPService.Instance;

            portal.Folder.Write("Data/online.json", "{\"userMap\":{\"t01\":1},\"macMap\":{\"t01\":\"00-00-5E-00-53-01\"}}");
            Assert.True(xmpp.CheckIsOnline());
            var online = XmppRequests().Last();
            Assert.Equal("/xmpp/online", online.Path);
            Assert.Contains("\"userIdList\":[\"t01\"]", online.Body);

            portal.Folder.Write("Data/online.json", "{\"userMap\":{\"t01\":1},\"macMap\":{\"t01\":\"" + ServerUriService.MAC + "\"}}");
            Assert.False(xmpp.CheckIsOnline());

            portal.Folder.Write("Data/online.json", "{\"userMap\":{\"t01\":0}}");
            Assert.False(xmpp.CheckIsOnline());
        }

        [Fact]
        public void HeartbeatSendsItselfAMessageAndTheLoginIsReported()
        {
            var xmpp = XMPPService.Instance;
            portal.Folder.Write("Data/online.json", "{\"userMap\":{}}");
            xmpp.CheckIsOnline();
            xmpp.isXmppRunInWell = false;

            xmpp.SendMessageSelf();

            Assert.True(xmpp.isXmppRunInWell);
            var beat = XmppRequests().Last();
            Assert.Equal("/xmpp/valvira", beat.Path);
            Assert.Contains("\"toUser\":[\"t01\"],\"fromUser\":\"t01\",\"message\":\"@#$%testXmppIsRun\"", beat.Body);

            var states = new List<XmppConnectionState>();
            XmppConnectionStateHandler changed = (sender, state) => states.Add(state);
            xmpp.OnXmppConnectionStateChanged += changed;
            try
            {
                xmpp.Login();
                Assert.Equal(XmppConnectionState.Authenticated, states.Last());
                Assert.Equal("t01", xmpp.Username);
                Assert.Equal("aischool", xmpp.Server);
                Assert.Equal("127.0.0.1", xmpp.ConnectServer);
                Assert.Equal(5333, xmpp.Port);

                xmpp.FinishClass(portal.Context);
                Assert.Equal(XmppConnectionState.Disconnected, states.Last());
            }
            finally
            {
                xmpp.OnXmppConnectionStateChanged -= changed;
            }
        }
    }
}
