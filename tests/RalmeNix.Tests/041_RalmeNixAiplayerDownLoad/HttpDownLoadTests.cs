using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using PortalServer;
using RalmeNix.Aiplayer.DownLoad;
using Xunit;

namespace RalmeNix.Tests.AiplayerDownLoad
{
    /// <summary>041's download, resuming a partial file against the portal stand-in.</summary>
    public class HttpDownLoadTests : IDisposable
    {
        private readonly TempFolder _temp = new TempFolder();

        public void Dispose() => _temp.Dispose();

        [Fact]
        public void DownloadResumesAPartialFileWithRange()
        {
            var content = Enumerable.Range(0, 20000).Select(i => (byte)(i * 13)).ToArray();
            Directory.CreateDirectory(Path.Combine(_temp.Path, "files", "res"));
            File.WriteAllBytes(Path.Combine(_temp.Path, "files", "res", "video.mp4"), content);
            var local = Path.Combine(_temp.Path, "video.mp4");
            File.WriteAllBytes(local, content.Take(7000).ToArray());
            using (var portal = new PortalHost(Path.Combine(_temp.Path, "data"), Path.Combine(_temp.Path, "files")))
            {
                portal.Start();
                var done = new ManualResetEvent(false);
                bool? ok = null;
                var download = new HttpDownLoad(null) { OnDataComplete = (b, s, e) => { ok = b; done.Set(); } };

                download.StartDownload(local, portal.BaseUrl + "dls/download/res/video.mp4");

                Assert.True(done.WaitOne(20000));
                Assert.True(ok);
                Assert.Equal(content, File.ReadAllBytes(local));
                Assert.Equal("bytes=7000-", portal.Requests.Last().Headers["Range"]);
            }
        }

        [Fact]
        public void ADownloadStartedAfterAnAbortedOneRunsToTheEnd()
        {
            var content = Enumerable.Range(0, 20000).Select(i => (byte)(i * 7)).ToArray();
            Directory.CreateDirectory(Path.Combine(_temp.Path, "files", "res"));
            File.WriteAllBytes(Path.Combine(_temp.Path, "files", "res", "video.mp4"), content);
            var local = Path.Combine(_temp.Path, "video.mp4");
            using (var portal = new PortalHost(Path.Combine(_temp.Path, "data"), Path.Combine(_temp.Path, "files")))
            {
                portal.Start();
                var url = portal.BaseUrl + "dls/download/res/video.mp4";
                var done = new ManualResetEvent(false);
                bool? ok = null;
                HttpDownLoad download = null;
                var first = true;
                download = new HttpDownLoad(null)
                {
                    OnDataProcess = (p, got, total) => { if (first) download.DownloadAbort(); },
                    OnDataComplete = (b, s, e) => { ok = b; done.Set(); }
                };
                download.StartDownload(local, url);
                Assert.True(SpinWait.SpinUntil(() => portal.Requests.Count > 0 && !File.Exists(local), 20000)); // aborted: the file is gone
                first = false;

                // The worker is free again once the aborted run has returned.
                Assert.True(SpinWait.SpinUntil(() =>
                {
                    try { download.StartDownload(local, url); return true; }
                    catch (InvalidOperationException) { return false; }
                }, 20000));

                Assert.True(done.WaitOne(20000));
                Assert.True(ok);
                Assert.Equal(content, File.ReadAllBytes(local));
            }
        }

        [Fact]
        public void ADownloadGoesThroughTheProxyItIsGiven()
        {
            var content = Enumerable.Range(0, 20000).Select(i => (byte)(i * 11)).ToArray();
            var local = Path.Combine(_temp.Path, "video.mp4");
            var port = FreePort();
            // The proxy the network requires: it answers any address asked of it, which is not reachable otherwise.
            using (var proxy = new HttpListener())
            {
                proxy.Prefixes.Add("http://*:" + port + "/");
                proxy.Start();
                string asked = null;
                new Thread(() =>
                {
                    try
                    {
                        var context = proxy.GetContext();
                        asked = context.Request.RawUrl;
                        context.Response.ContentLength64 = content.Length;
                        context.Response.OutputStream.Write(content, 0, content.Length);
                        context.Response.Close();
                    }
                    catch (Exception) // closed at the end of the test
                    {
                    }
                }) { IsBackground = true }.Start();
                var done = new ManualResetEvent(false);
                bool? ok = null;
                var download = new HttpDownLoad(new WebProxy("http://127.0.0.1:" + port + "/")) { OnDataComplete = (b, s, e) => { ok = b; done.Set(); } };

                download.StartDownload(local, "http://media.invalid/res/video.mp4");

                Assert.True(done.WaitOne(20000));
                Assert.True(ok);
                Assert.Equal(content, File.ReadAllBytes(local));
                Assert.Equal("http://media.invalid/res/video.mp4", asked);
            }
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
