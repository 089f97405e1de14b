using System;
using System.IO;
using System.Reflection;
using System.Text;
using WpfWebControl.jscallback;
using Xilium.CefGlue;
using Xunit;

namespace RalmeNix.Tests.WpfWebControl
{
    // Drives a request as the engine does with the factory WpfWebkit.RegisterJsObject registers:
    // the factory makes a handler, which takes the request, gives the headers, then the body.
    public class JsSchemeHandlerTests
    {
        public class Bound : JsHtmlCallBackBase
        {
            public string echo(string text)
            {
                return "echo:" + text;
            }
        }

        private static object Call(object target, string name, object[] args)
        {
            return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        private static CefResponse Send(string method, string url, string body, out string text)
        {
            var request = new CefRequest { Method = method, Url = url };
            if (body != null)
            {
                var element = CefPostDataElement.Create();
                element.SetToBytes(Encoding.UTF8.GetBytes(body));
                request.PostData = CefPostData.Create();
                request.PostData.Add(element);
            }
            var handler = Call(new JSSchemeHandlerFactory(new Bound()), "Create", new object[] { null, null, "http", request });
            Assert.True((bool)Call(handler, "ProcessRequest", new object[] { request, new CefCallback() }));
            var response = CefResponse.Create();
            Call(handler, "GetResponseHeaders", new object[] { response, 0L, null });
            using (var stream = new MemoryStream())
            {
                var read = new object[] { stream, 4096, 0, new CefCallback() };
                while ((bool)Call(handler, "ReadResponse", read) && (int)read[2] > 0)
                {
                }
                text = Encoding.UTF8.GetString(stream.ToArray());
            }
            return response;
        }

        [Fact]
        public void FakeDomainServesFilesOfTheProgramFolderOnly()
        {
            var name = "jsscheme-" + Guid.NewGuid().ToString("N");
            var inside = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name, "page.json");
            var outside = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", name + ".json");
            Directory.CreateDirectory(Path.GetDirectoryName(inside));
            File.WriteAllText(inside, "{\"a\":1}");
            File.WriteAllText(outside, "secret");
            try
            {
                string text;
                var response = Send("GET", JsHtmlCallBackBase.FakeHttpDomain + name + "/page.json#top", null, out text);
                Assert.Equal(200, response.Status);
                Assert.Equal("application/json", response.MimeType);
                Assert.Equal("{\"a\":1}", text);

                response = Send("GET", JsHtmlCallBackBase.FakeHttpDomain + "..%2F" + name + ".json", null, out text);
                Assert.Equal(404, response.Status);
                Assert.Equal("", text);
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(inside), true);
                File.Delete(outside);
            }
        }

        [Fact]
        public void FakeDomainServesAFileAskedForWithAQueryString()
        {
            var name = "jsscheme-" + Guid.NewGuid().ToString("N");
            var inside = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name, "page.json");
            Directory.CreateDirectory(Path.GetDirectoryName(inside));
            File.WriteAllText(inside, "{\"a\":1}");
            try
            {
                string text;
                var response = Send("GET", JsHtmlCallBackBase.FakeHttpDomain + name + "/page.json?v=2", null, out text);
                Assert.Equal(200, response.Status);
                Assert.Equal("{\"a\":1}", text);
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(inside), true);
            }
        }

        [Fact]
        public void PostedMethodRunsOnTheBoundObject()
        {
            string text;
            var response = Send("POST", "http://jscallback/", "method=echo&text=hi", out text);
            Assert.Equal(200, response.Status);
            Assert.Equal("echo:hi", text);
        }
    }
}
