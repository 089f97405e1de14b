using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using PortalServer;
using RalmeNix.HttpCommom;
using Xunit;

namespace RalmeNix.Tests.HttpCommom
{
    /// <summary>027's resumable upload and download, run against the portal stand-in.</summary>
    public class HttpTransferTests : IDisposable
    {
        private readonly TempFolder _temp = new TempFolder();
        private readonly PortalHost _portal;
        private readonly byte[] _content = Enumerable.Range(0, 10000).Select(i => (byte)(i * 7)).ToArray();

        public HttpTransferTests()
        {
            _portal = new PortalHost(Path.Combine(_temp.Path, "data"), Path.Combine(_temp.Path, "files"));
            _portal.Start();
        }

        public void Dispose()
        {
            _portal.Stop();
            _temp.Dispose();
        }

        private static string Md5(byte[] data) =>
            string.Concat(MD5.Create().ComputeHash(data).Select(b => b.ToString("x2")));

        [Fact]
        public void UploadResumesFromChunkSizeAndSendsTheForm()
        {
            var md5 = Md5(_content);
            var local = Path.Combine(_temp.Path, "lesson.pptx");
            File.WriteAllBytes(local, _content);
            Directory.CreateDirectory(Path.Combine(_temp.Path, "files", md5));
            File.WriteAllBytes(Path.Combine(_temp.Path, "files", md5, "lesson.pptx"), _content.Take(4000).ToArray());

            var upload = new HttpUpLoad(new WebHeaderCollection(), null, true);
            upload.SetParam(_portal.BaseUrl + "dls/FileStorage/httpUploadFile", local);
            upload.SetReq(false, md5, "4000", md5 + "/lesson.pptx");
            string reply;
            Exception error;

            Assert.True(upload.SyncDoWork(out reply, out error), error?.ToString());
            Assert.Contains("\"lesson.pptx\":\"" + md5 + "/lesson.pptx\"", reply);
            Assert.Equal(_content, File.ReadAllBytes(Path.Combine(_temp.Path, "files", md5, "lesson.pptx")));
            var form = _portal.Requests.Single().Form;
            Assert.Equal("6000", form["fileSize"]);
            Assert.Equal(local, form["fileName"]);
            Assert.Equal(md5, form["filemd5"]);
            Assert.Equal("0", form["unzip"]);
        }

        [Fact]
        public void DownloadResumesTheTmpFileWithRangeAndRenamesIt()
        {
            Directory.CreateDirectory(Path.Combine(_temp.Path, "files", "res"));
            File.WriteAllBytes(Path.Combine(_temp.Path, "files", "res", "video.mp4"), _content);
            var local = Path.Combine(_temp.Path, "video.mp4");
            File.WriteAllBytes(local + ".tmp", _content.Take(3000).ToArray());
            bool? ok = null;
            string message = null;

            var download = new HttpDownload(new WebHeaderCollection(), null, true);
            download.SetParam(_portal.BaseUrl + "dls/download/res/video.mp4", local);
            download.OnDataComplete = (b, s, e) => { ok = b; message = s; };
            download.DoWork();

            Assert.True(ok, message);
            Assert.Equal("10000", message);
            Assert.Equal(_content, File.ReadAllBytes(local));
            Assert.False(File.Exists(local + ".tmp"));
            Assert.Equal("bytes=3000-", _portal.Requests.Single().Headers["Range"]);
        }

        [Fact]
        public void WebDownloadReplacesAnOlderCopyOfTheTarget()
        {
            Directory.CreateDirectory(Path.Combine(_temp.Path, "files", "res"));
            File.WriteAllBytes(Path.Combine(_temp.Path, "files", "res", "logo.png"), _content);
            var local = Path.Combine(_temp.Path, "logo.png");
            File.WriteAllBytes(local, new byte[] { 1, 2, 3 });
            File.WriteAllBytes(local + ".tmp", new byte[] { 4 }); // left by a cancelled earlier download
            bool? ok = null;

            var download = new HttpWebDownload(new WebHeaderCollection(), null, true);
            download.SetParam(_portal.BaseUrl + "dls/download/res/logo.png", local);
            download.OnDataComplete = (b, s, e) => ok = b;
            download.DoWork();

            Assert.True(ok);
            Assert.Equal(_content, File.ReadAllBytes(local));
            Assert.False(File.Exists(local + ".tmp"));
        }

        [Theory]
        [InlineData("not an address")]
        [InlineData("ftp://localhost/search")]
        public void WebRequestToABadAddressReportsFailureAndCompletes(string address)
        {
            bool? ok = null;

            var web = new HttpWeb(new WebHeaderCollection(), null, true);
            web.SetParam(address);
            web.OnDataComplete = (b, s, e) => ok = b;
            web.DoWork();

            Assert.False(ok);
            Assert.Equal(WorkState.Complete, web.WorkState);
        }
    }
}
