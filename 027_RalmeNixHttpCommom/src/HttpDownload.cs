/*
 * Downloads a URL to a local file. DoWork and CloudDiskDoWork first run Prepare, which validates
 * through Check when BCheck is set and switches LocalUrl to a sibling path ending in .tmp. They
 * then build the request with SetHttpInfo and pass it to AsynDownload. AsynDownload streams into
 * the temp file, resumes from its existing length with a Range header, reports progress through
 * OnDataProcess, renames the file and reports the result through OnDataComplete. SyncDoWork and
 * SyncDownload write straight to LocalUrl instead: the first resumes and returns its result, the
 * second always starts the file afresh.
 */
using RalmeNix.HttpCommom.Language;
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;

namespace RalmeNix.HttpCommom
{
    internal class HttpDownload : HttpBase
    {
        /// <summary>
        /// When null or empty, DoWork sends a GET with no body; otherwise the value is UTF-8
        /// encoded and POSTed. CloudDiskDoWork always POSTs it.
        /// </summary>
        public string RequestJson;
        /// <summary>
        /// Suffix that Prepare appends to LocalUrl for the in-progress file. AsynDownload strips it
        /// again on cancel, completion and exception, so afterward LocalUrl names the final file.
        /// </summary>
        private const string TmpName = ".tmp";

        public HttpDownload(WebHeaderCollection headers, IWebProxy webProxy, bool canLinkServer)
            : base(headers, webProxy, canLinkServer)
        {
            NetPriority = NetPriority.PriorityNormal;
            // Overrides the base default of 10000 ms; SetHttpInfo copies it into
            // HttpWebRequest.Timeout.
            Timeout = 15000;
        }

        public override NetType GetNetType()
        {
            return NetType.HttpDownload;
        }

        /// <summary>
        /// Tests the network flag, the server URL, the local path, then whether FileUtils.IsEmploy
        /// reports the target path. The first failure reports false through OnDataComplete, marks
        /// the work Complete and returns false; later conditions are not tested.
        /// </summary>
        protected override bool Check()
        {
            if (!CanLinkServer)
            {
                if (OnDataComplete != null)
                {
                    OnDataComplete(false, LanguageFactory.LanguageKeys.msg_LocalNetworkUnavailable + "?", null);
                }
                WorkState = WorkState.Complete;
                return false;
            }

            if (string.IsNullOrEmpty(ServerUrl))
            {
                if (OnDataComplete != null)
                {
                    OnDataComplete(false, LanguageFactory.LanguageKeys.msg_ServerAddressEmpty + "?", null);
                }
                WorkState = WorkState.Complete;
                return false;
            }

            if (string.IsNullOrEmpty(LocalUrl))
            {
                if (OnDataComplete != null)
                {
                    OnDataComplete(false, LanguageFactory.LanguageKeys.msg_SaveAddressEmpty + "?", null);
                }
                WorkState = WorkState.Complete;
                return false;
            }

            if (MelroRex.LaunchUtils.FileUtils.IsEmploy(LocalUrl))
            {
                if (OnDataComplete != null)
                {
                    OnDataComplete(false, LanguageFactory.LanguageKeys.msg_FileOccupied, null);
                }
                WorkState = WorkState.Complete;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each request gets a new, empty CookieContainer, so no cookies carry over between
        /// requests. DoWork and CloudDiskDoWork overwrite Method afterward, while SyncDoWork and
        /// SyncDownload keep the value set here.
        /// </summary>
        protected override void SetHttpInfo(ref HttpWebRequest request)
        {
            request.Proxy = WebProxy;
            request.Headers = WebHeaders;
            request.Timeout = Timeout;
            request.Accept = "*/*";
            request.Method = "Get";
            request.AllowAutoRedirect = true;
            request.KeepAlive = false;
            request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; .NET CLR 2.0.50727; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729)";
            var cookieCollection = new CookieContainer();
            request.CookieContainer = cookieCollection;
            request.ContentType = "text/HTML; charset=UTF-8";
        }

        /// <summary>
        /// Returns false when the caller must stop. By then OnDataComplete has already been called,
        /// here or in Check, and WorkState is Complete. With BCheck off, neither Check nor the
        /// existing-file test runs.
        /// </summary>
        protected bool Prepare(out FileInfo fileInfo)
        {

            if (BCheck)
            {
                if (!Check())
                {
                    WorkState = WorkState.Complete;
                    fileInfo = null;
                    return false;
                }
                fileInfo = new FileInfo(LocalUrl);
                // An existing final file counts as done: it is reported as success without any
                // download, yet Prepare returns false so the caller sends no request.
                if (fileInfo.Exists)
                {
                    if (OnDataComplete != null)
                    {
                        OnDataComplete(true, LanguageFactory.LanguageKeys.msg_FileAlreadyExist, null);
                    }
                    WorkState = WorkState.Complete;
                    return false;
                }
            }

            // Example: LocalUrl "a.zip" becomes "a.zip.tmp". A partial file already at that path
            // is resumed by AsynDownload, not replaced.
            var tmp_localUrl = LocalUrl + TmpName;

            if (MelroRex.LaunchUtils.FileUtils.IsEmploy(tmp_localUrl))
            {
                if (OnDataComplete != null)
                {
                    OnDataComplete(false, LanguageFactory.LanguageKeys.msg_StopHttpConnect, null);
                }
                WorkState = WorkState.Complete;
                fileInfo = null;
                return false;
            }

            fileInfo = new FileInfo(tmp_localUrl);
            // From here on, LocalUrl names the temp file. AsynDownload relies on this for its
            // in-use check, its Range offset and the final rename.
            LocalUrl = tmp_localUrl;
            return true;
        }

        /// <summary>
        /// Runs synchronously on the calling thread, which is a pool thread when the request was
        /// queued through HttpManager. fileInfo still points at the temp path and is used for the
        /// final move.
        /// </summary>
        private void AsynDownload(HttpWebRequest request, FileInfo fileInfo)
        {
            FileStream fs = null;
            try
            {
                if (MelroRex.LaunchUtils.FileUtils.IsEmploy(LocalUrl))
                {
                    if (OnDataComplete != null)
                    {
                        OnDataComplete(false, LanguageFactory.LanguageKeys.msg_StopHttpConnect, null);
                    }
                    WorkState = WorkState.Complete;
                    return;
                }

                long startPos = 0;
                long fileLen;
                long received = 0;
                // Resume: OpenWrite starts at position 0, so seeking by the current length moves
                // to the end and new bytes append. Example: 1000 bytes on disk sends Range
                // bytes=1000- and starts received at 1000.
                if (File.Exists(LocalUrl))
                {
                    fs = File.OpenWrite(LocalUrl);
                    startPos = fs.Length;
                    if (startPos > 0)
                    {
                        request.AddRange((int)startPos);
                        received = startPos;
                        fs.Seek(startPos, SeekOrigin.Current);
                    }
                }
                else
                {
                    fs = new FileStream(LocalUrl, FileMode.Create);
                }
                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    // A server that ignores the Range and returns the full body (not 206) would
                    // duplicate data. The temp file is therefore truncated and counting restarts
                    // from zero.
                    if (startPos > 0 && response.StatusCode != HttpStatusCode.PartialContent)
                    {
                        fs.SetLength(0);
                        fs.Seek(0, SeekOrigin.Begin);
                        startPos = 0;
                        received = 0;
                    }
                    // Example: 1000 bytes on disk plus a 206 with ContentLength 500 gives fileLen
                    // 1500. After 250 more bytes, received is 1250 and percent is about 83.3.
                    fileLen = startPos + response.ContentLength;
                    using (var st = response.GetResponseStream())
                    {
                        var buffer = new byte[FileBuffSize];
                        while (true)
                        {
                            // Cancel is polled before each read, so it takes effect within one
                            // buffer. The partial temp file stays on disk, so a later DoWork with
                            // the same LocalUrl resumes from its length.
                            if (BCutHttp)
                            {
                                request.Abort();
                                st.Dispose();
                                fs.Dispose();
                                if (LocalUrl.EndsWith(TmpName))
                                {
                                    LocalUrl = LocalUrl.Substring(0, LocalUrl.Length - TmpName.Length);
                                }
                                if (OnDataComplete != null)
                                {
                                    OnDataComplete(false, LanguageFactory.LanguageKeys.msg_StopHttpConnect, null);
                                }
                                WorkState = WorkState.Complete;
                                return;
                            }
                            // Read returns 0 only at end of stream; a short count is normal, and
                            // only that many bytes are written.
                            int count = st.Read(buffer, 0, buffer.Length);
                            if (count == 0)
                            {
                                break;
                            }
                            fs.Write(buffer, 0, count);
                            received += count;
                            var percent = (float)received / (float)fileLen * 100;
                            if (OnDataProcess != null)
                            {
                                OnDataProcess(percent, received, fileLen);
                            }
                        }
                        fs.Flush();
                        fs.Close();
                    }
                }

                // The suffix is stripped before the size check so that both the log line and the
                // move use the final path.
                if (LocalUrl.EndsWith(TmpName))
                {
                    LocalUrl = LocalUrl.Substring(0, LocalUrl.Length - TmpName.Length);
                }
                // On a size mismatch the temp file stays on disk for a later resume.
                if (fileLen != received)//文件总大小和下载量不匹配
                {
                    if (OnDataComplete != null)
                    {
                        OnDataComplete(false, LanguageFactory.LanguageKeys.msg_DownloadFileException + "！", null);
                    }
                    MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "下载失败", "localUrl:" + LocalUrl + "  serurl:" + ServerUrl + "   文件总大小和下载量不匹配,size=" + fileLen + " received=" + received, "HttpDownload.DoWork");
                }
                else
                {
                    // The temp file is moved only when nothing exists at the final path. Either
                    // way, success is reported with the total size as an invariant-culture number,
                    // e.g. "1500".
                    if (!File.Exists(LocalUrl))
                    {
                        fileInfo.MoveTo(LocalUrl);
                    }
                    if (OnDataComplete != null)
                    {
                        OnDataComplete(true, fileLen.ToString(CultureInfo.InvariantCulture), null);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures from opening the file through the read loop land here. The stream is
                // disposed so the temp file is not held open, and the exception is passed to
                // OnDataComplete.
                if (fs != null)
                {
                    fs.Dispose();
                }
                if (LocalUrl.EndsWith(TmpName))
                {
                    LocalUrl = LocalUrl.Substring(0, LocalUrl.Length - TmpName.Length);
                }
                if (OnDataComplete != null)
                {
                    OnDataComplete(false, LanguageFactory.LanguageKeys.msg_DownloadFileException + "！", ex);
                }
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "下载失败", "localUrl:" + LocalUrl + "  serurl:" + ServerUrl + "   " + ex, "HttpDownload.DoWork");
            }
            // Reached after success, mismatch and exception; the early returns above set Complete
            // themselves.
            WorkState = WorkState.Complete;
        }

        /// <summary>
        /// Prepare must run first, because it validates and points LocalUrl at the temp file that
        /// AsynDownload writes.
        /// </summary>
        public override void DoWork()
        {
            FileInfo fileInfo;
            if (!Prepare(out fileInfo))
            {
                return;
            }
            var request = (HttpWebRequest)WebRequest.Create(ServerUrl);
            SetHttpInfo(ref request);
            request.ContentLength = 0;
            if (string.IsNullOrEmpty(RequestJson))
            {
                request.Method = "GET";
            }
            else
            {
                request.Method = "POST";
            }

            if (!string.IsNullOrEmpty(RequestJson))
            {
                var buffer = Encoding.UTF8.GetBytes(RequestJson);
                // ContentLength is the UTF-8 byte count, not the character count; for example, "é"
                // counts as 2. The body is written and closed before AsynDownload asks for the
                // response.
                request.ContentLength = buffer.Length;
                var st = request.GetRequestStream();
                st.Write(buffer, 0, buffer.Length);
                st.Close();
            }
            AsynDownload(request, fileInfo);
        }

        /// <summary>
        /// Same flow as DoWork, but always a POST. RequestJson must be non-null: Encoding.GetBytes
        /// throws on null and nothing here catches it.
        /// </summary>
        public void CloudDiskDoWork()
        {
            FileInfo fileInfo;
            if (!Prepare(out fileInfo))
            {
                return;
            }
            var request = (HttpWebRequest)WebRequest.Create(ServerUrl);
            SetHttpInfo(ref request);
            request.ContentLength = 0;
            request.Method = "POST";

            var buffer = Encoding.UTF8.GetBytes(RequestJson);
            request.ContentLength = buffer.Length;
            var st = request.GetRequestStream();
            st.Write(buffer, 0, buffer.Length);
            st.Close();

            AsynDownload(request, fileInfo);
        }

        /// <summary>
        /// 同步下载，失败时retVal=error并输出异常
        /// </summary>
        public override bool SyncDoWork(out string retVal, out Exception ex)
        {
            // Writes straight to LocalUrl with no Check, no temp file, no cancel polling and no
            // OnDataComplete. Returns true on a full transfer, false with an empty retVal and null
            // ex on a size mismatch, and false with retVal "error" plus the exception on failure.
            retVal = "";
            ex = null;
            var request = (HttpWebRequest)WebRequest.Create(ServerUrl);
            SetHttpInfo(ref request);
            request.ContentLength = 0;
            FileStream fs = null;
            try
            {
                // Appends after any existing bytes like AsynDownload does. However, fileLen and
                // received count only this response, so progress covers only the remaining part:
                // 1000 bytes on disk plus a 500-byte 206 reaches 100% at 500 received.
                if (File.Exists(LocalUrl))
                {
                    fs = File.OpenWrite(LocalUrl);
                    var startPos = fs.Length;
                    if (startPos > 0)
                    {
                        request.AddRange((int)startPos);
                        fs.Seek(startPos, SeekOrigin.Current);
                    }
                }
                else
                {
                    fs = new FileStream(LocalUrl, FileMode.Create);
                }

                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    if (response != null)
                    {
                        // The server sent the full body in answer to a resume request, so the file
                        // starts over.
                        if (fs.Length > 0 && response.StatusCode != HttpStatusCode.PartialContent)
                        {
                            fs.SetLength(0);
                            fs.Seek(0, SeekOrigin.Begin);
                        }
                        long fileLen = response.ContentLength;
                        long received = 0;
                        using (var st = response.GetResponseStream())
                        {
                            var buffer = new byte[FileBuffSize];
                            while (true)
                            {
                                if (st != null)
                                {
                                    int count = st.Read(buffer, 0, buffer.Length);

                                    if (count == 0)
                                    {
                                        break;
                                    }
                                    fs.Write(buffer, 0, count);
                                    received += count;
                                }

                                var percent = (float)received / fileLen * 100;
                                if (OnDataProcess != null)
                                {
                                    OnDataProcess(percent, received, fileLen);
                                }
                            }
                        }

                        if (fileLen != received)//文件总大小和下载量不匹配
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                retVal = "error";
                ex = e;
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "下载失败", "localUrl:" + LocalUrl + "  serurl:" + ServerUrl + "   " + e, "HttpDownload.DoWork");
                return false;
            }
            finally
            {
                // Closes the file on every exit, including the mismatch return inside the using
                // blocks.
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return true;
        }

        //同步方式，无断点续传
        public void SyncDownload()
        {
            // Proceeds only when BCheck is set and Check passes; a failed Check has already
            // reported and marked the work Complete. With BCheck off the method does nothing and
            // leaves WorkState unchanged.
            if (!BCheck || !Check())
            {
                return;
            }

            var request = (HttpWebRequest)WebRequest.Create(ServerUrl);
            SetHttpInfo(ref request);
            request.ContentLength = 0;
            FileStream fs = null;
            try
            {
                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    if (response != null)
                    {
                        long fileLen = response.ContentLength;
                        using (var st = response.GetResponseStream())
                        {
                            // FileMode.Create truncates any existing file, so there is no resume.
                            // Because the file is opened only after a response arrives, a failed
                            // request leaves an existing file untouched.
                            fs = new FileStream(LocalUrl, FileMode.Create);
                            long received = 0;
                            var buffer = new byte[FileBuffSize];
                            while (true)
                            {
                                // Cancel keeps the partial file and calls no completion callback.
                                if (BCutHttp)
                                {
                                    request.Abort();
                                    fs.Close();
                                    WorkState = WorkState.Complete;
                                    return;
                                }

                                float percent;
                                if (st != null)
                                {
                                    var count = st.Read(buffer, 0, buffer.Length);
                                    if (count == 0)
                                    {
                                        break;
                                    }
                                    fs.Write(buffer, 0, count);
                                    received += count;
                                }
                                percent = (float)received / fileLen * 100;
                                if (OnDataProcess != null)
                                {
                                    OnDataProcess(percent, received, fileLen);
                                }
                            }
                            fs.Close();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are only logged; neither this path nor success calls OnDataComplete.
                if (fs != null)
                {
                    fs.Close();
                }
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "下载失败", "localUrl:" + LocalUrl + "  serurl:" + ServerUrl + "   " + e, "HttpDownload.DoWork");
            }
            WorkState = WorkState.Complete;
        }
    }
}
