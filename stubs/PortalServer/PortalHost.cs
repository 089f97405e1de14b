// Stand-in for the business server ("portal"), which can't be had: it answers the client's calls
// from data files, stores uploads, serves downloads and keeps every request it gets.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PortalServer
{
    /// <summary>
    /// HttpListener on 127.0.0.1. POST …/&lt;portalName&gt; (under any prefix) answers
    /// Data/&lt;portalName&gt;.json merged onto {"serverResult":{"resultCode":0,"resultMessage":""}},
    /// with "{self}" in a data file replaced by <see cref="BaseUrl"/>; GET …/getCurrentTime answers the
    /// time and a new loginId; getOrgListByUserName and prepareLogin are answered by the accounts in
    /// Data/Accounts (<see cref="Accounts"/>); what a teacher saves is kept in Data/Kept and answered
    /// back (<see cref="Business"/>); a multipart POST is an upload into the files folder; any
    /// other GET is a download from it (honouring Range). A reply never carries the licence value sSI,
    /// under any spelling of its name.
    /// </summary>
    public sealed class PortalHost : IDisposable
    {
        public const int DefaultPort = 18080;
        private const string DefaultReply = "{\"serverResult\":{\"resultCode\":0,\"resultMessage\":\"\"}}";

        private readonly List<PortalRequest> _requests = new List<PortalRequest>();
        private readonly object _logSync = new object();
        private readonly Accounts _accounts;
        private readonly Business _business;
        private HttpListener _listener;
        private Thread _loop;

        public PortalHost(string dataFolder, string filesFolder)
        {
            DataFolder = dataFolder;
            FilesFolder = filesFolder;
            _accounts = new Accounts(Path.Combine(dataFolder, "Accounts"));
            _business = new Business(_accounts, Path.Combine(dataFolder, "Kept"));
        }

        public string DataFolder { get; }
        public string FilesFolder { get; }

        /// <summary>When set, each request is appended to it as one JSON line.</summary>
        public string LogFile { get; set; }

        public int Port { get; private set; }
        public string BaseUrl => "http://127.0.0.1:" + Port + "/";

        /// <summary>The requests received so far, in the order they came in.</summary>
        public IList<PortalRequest> Requests
        {
            get { lock (_requests) return _requests.ToList(); }
        }

        /// <summary>Listens on the port given, or on a free one for 0.</summary>
        public void Start(int port = 0)
        {
            Port = port == 0 ? FreePort() : port;
            Directory.CreateDirectory(FilesFolder);
            _listener = new HttpListener();
            _listener.Prefixes.Add(BaseUrl);
            _listener.Prefixes.Add("http://localhost:" + Port + "/");
            _listener.Start();
            _loop = new Thread(Listen) { IsBackground = true, Name = "PortalServer" };
            _loop.Start(_listener);
        }

        public void Stop()
        {
            var listener = _listener;
            _listener = null;
            if (listener == null)
                return;
            listener.Close();
            _loop.Join(5000);
        }

        public void Dispose() => Stop();

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void Listen(object state)
        {
            var listener = (HttpListener)state;
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception) // closed by Stop
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            var record = new PortalRequest
            {
                Time = DateTime.Now,
                Method = request.HttpMethod,
                Path = request.Url.AbsolutePath,
                Query = request.Url.Query,
                Headers = new NameValueCollection(request.Headers),
                Body = "",
            };
            var kept = false;
            try
            {
                byte[] body;
                using (var buffer = new MemoryStream())
                {
                    request.InputStream.CopyTo(buffer);
                    body = buffer.ToArray();
                }
                var name = Uri.UnescapeDataString(record.Path.TrimEnd('/').Split('/').Last());
                var contentType = request.ContentType ?? "";
                var stored = StoredFile(record.Path);
                JObject reply = null;
                if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
                {
                    record.Form = new Dictionary<string, string>();
                    reply = Upload(body, contentType, record.Form);
                    record.Body = string.Join("\n", record.Form.Select(f => f.Key + "=" + f.Value));
                }
                else
                {
                    record.Body = Encoding.UTF8.GetString(body);
                    if (name.Equals("getCurrentTime", StringComparison.OrdinalIgnoreCase))
                        reply = CurrentTime();
                    else if (Accounts.Answers(name))
                        reply = _accounts.Answer(name, body.Length > 0 ? JObject.Parse(record.Body) : new JObject(), Reply(name));
                    else if (_business.Answers(name))
                        reply = _business.Answer(name, body.Length > 0 ? JObject.Parse(record.Body) : new JObject(), Reply(name));
                    else if (request.HttpMethod == "POST" || (stored == null && File.Exists(DataFile(name))))
                        reply = Reply(name);
                }
                // Kept before the answer goes out, so a client that has its answer finds its request here.
                Keep(record);
                kept = true;
                if (reply != null)
                    WriteJson(response, reply);
                else if (stored != null)
                    Download(stored, request.Headers["Range"], response);
                else
                    response.StatusCode = 404;
            }
            catch (Exception ex)
            {
                record.Body += "\n[stand-in error] " + ex.Message;
                if (!kept)
                    Keep(record);
                try { response.StatusCode = 500; } catch (Exception) { }
            }
            finally
            {
                try { response.Close(); } catch (Exception) { }
            }
        }

        private void Keep(PortalRequest record)
        {
            lock (_requests) _requests.Add(record);
            if (string.IsNullOrEmpty(LogFile))
                return;
            var line = JsonConvert.SerializeObject(new { time = record.Time.ToString("yyyy-MM-dd HH:mm:ss.fff"), method = record.Method, path = record.Path + record.Query, body = record.Body });
            lock (_logSync) File.AppendAllText(LogFile, line + Environment.NewLine);
        }

        private static void WriteJson(HttpListenerResponse response, JObject reply)
        {
            foreach (var licence in reply.Descendants().OfType<JProperty>().Where(p => p.Name.Equals("sSI", StringComparison.OrdinalIgnoreCase)).ToList())
                licence.Remove();
            var bytes = new UTF8Encoding(false).GetBytes(reply.ToString(Formatting.None));
            response.ContentType = "application/json; charset=UTF-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>The data file for a portal name: Data/&lt;name&gt;.json, its case ignored.</summary>
        private string DataFile(string portalName)
        {
            var exact = Path.Combine(DataFolder, portalName + ".json");
            if (File.Exists(exact) || !Directory.Exists(DataFolder))
                return exact;
            return Directory.GetFiles(DataFolder, "*.json")
                .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), portalName, StringComparison.OrdinalIgnoreCase)) ?? exact;
        }

        private JObject Reply(string portalName)
        {
            var reply = JObject.Parse(DefaultReply);
            var file = DataFile(portalName);
            if (File.Exists(file))
                reply.Merge(JObject.Parse(File.ReadAllText(file, Encoding.UTF8).Replace("{self}", BaseUrl)),
                    new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
            return reply;
        }

        /// <summary>The client takes its DES key from currentTime (Convert.ToDateTime, then "ddHHmmss").</summary>
        private JObject CurrentTime()
        {
            var now = DateTime.Now;
            var reply = JObject.Parse(DefaultReply);
            reply["currentTime"] = now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            reply["loginId"] = Guid.NewGuid().ToString("N");
            _accounts.HandedOut((string)reply["loginId"], now);
            return reply;
        }

        /// <summary>
        /// Stores the fileItem part under &lt;filemd5&gt;/&lt;file name&gt; in the files folder, or appends
        /// it to the file named by chunkPath when that one is there (a resumed upload). Answers
        /// succFiles {file name: stored relative path} and the MD5 of the whole stored file.
        /// </summary>
        private JObject Upload(byte[] body, string contentType, Dictionary<string, string> form)
        {
            var boundary = contentType.Split(';').Select(p => p.Trim())
                .First(p => p.StartsWith("boundary=", StringComparison.OrdinalIgnoreCase)).Substring(9).Trim('"');
            string fileName = null;
            byte[] content = null;
            foreach (var part in Multipart.Parse(body, boundary))
            {
                if (part.FileName != null)
                {
                    fileName = Path.GetFileName(part.FileName.Replace('\\', '/'));
                    content = part.Content;
                    form[part.Name] = part.FileName;
                }
                else
                {
                    form[part.Name] = Encoding.UTF8.GetString(part.Content);
                }
            }
            var reply = JObject.Parse(DefaultReply);
            if (content == null || fileName.Length == 0)
            {
                reply["serverResult"]["resultCode"] = -1;
                reply["serverResult"]["resultMessage"] = "no file part";
                return reply;
            }

            string chunkPath, md5;
            form.TryGetValue("chunkPath", out chunkPath);
            form.TryGetValue("filemd5", out md5);
            string relative;
            if (!string.IsNullOrEmpty(chunkPath) && File.Exists(Inside(chunkPath)))
            {
                relative = chunkPath;
                using (var stored = new FileStream(Inside(relative), FileMode.Append, FileAccess.Write))
                    stored.Write(content, 0, content.Length);
            }
            else
            {
                var folder = !string.IsNullOrEmpty(md5) && md5.All(Uri.IsHexDigit) ? md5 : Guid.NewGuid().ToString("N");
                relative = folder + "/" + fileName;
                Directory.CreateDirectory(Path.GetDirectoryName(Inside(relative)));
                File.WriteAllBytes(Inside(relative), content);
            }
            reply["succFiles"] = new JObject { [fileName] = relative };
            reply["fileMd5"] = Md5(Inside(relative));
            return reply;
        }

        /// <summary>A relative path inside the files folder; null when it would lead out of it.</summary>
        private string Inside(string relative)
        {
            var root = Path.GetFullPath(FilesFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(Path.Combine(root, relative.Replace('\\', '/').TrimStart('/').Replace('/', Path.DirectorySeparatorChar)));
            return full.StartsWith(root, StringComparison.Ordinal) ? full : null;
        }

        private static string Md5(string file)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(file))
                return string.Concat(md5.ComputeHash(stream).Select(b => b.ToString("x2")));
        }

        /// <summary>
        /// The stored file named by a URL path, its leading folders dropped one by one until a file
        /// is found (so any prefix, e.g. "dls/download/", reaches it); null when none is.
        /// </summary>
        private string StoredFile(string urlPath)
        {
            var segments = urlPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
            for (var i = 0; i < segments.Length; i++)
            {
                var candidate = Inside(string.Join("/", segments.Skip(i)));
                if (candidate != null && File.Exists(candidate))
                    return candidate;
            }
            return null;
        }

        /// <summary>Sends the file; "bytes=N-", "bytes=N-M" or "bytes=-N" in Range gives 206 with that part.</summary>
        private static void Download(string file, string range, HttpListenerResponse response)
        {
            using (var stream = File.OpenRead(file))
            {
                long total = stream.Length, start = 0, end = total - 1;
                if (!string.IsNullOrEmpty(range) && range.StartsWith("bytes=", StringComparison.OrdinalIgnoreCase))
                {
                    var bounds = range.Substring(6).Split(',')[0].Split('-');
                    start = bounds[0].Length > 0 ? long.Parse(bounds[0], CultureInfo.InvariantCulture) : total - long.Parse(bounds[1], CultureInfo.InvariantCulture);
                    if (bounds[0].Length > 0 && bounds.Length > 1 && bounds[1].Length > 0)
                        end = Math.Min(end, long.Parse(bounds[1], CultureInfo.InvariantCulture));
                    if (start < 0 || start >= total || end < start)
                    {
                        response.StatusCode = 416;
                        response.AddHeader("Content-Range", "bytes */" + total);
                        return;
                    }
                    response.StatusCode = 206;
                    response.AddHeader("Content-Range", "bytes " + start + "-" + end + "/" + total);
                }
                response.AddHeader("Accept-Ranges", "bytes");
                response.ContentType = "application/octet-stream";
                response.ContentLength64 = end - start + 1;
                stream.Seek(start, SeekOrigin.Begin);
                var buffer = new byte[81920];
                var left = end - start + 1;
                while (left > 0)
                {
                    var read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, left));
                    if (read <= 0)
                        break;
                    response.OutputStream.Write(buffer, 0, read);
                    left -= read;
                }
            }
        }
    }
}
