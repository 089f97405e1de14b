/*
 * Downloads a URL to LocalUrl by writing into a sibling ".tmp" file and moving it into place once
 * the body has been fully read. Both work methods take the same route. They refuse when
 * FileUtils.IsEmploy reports the temp path, delete any stale temp file, and point LocalUrl at the
 * temp path for the duration of the transfer. They then stream the response in FileBuffSize chunks
 * with progress reports, restore the final name, replace any existing target and move the temp
 * file over. DoWork reports through OnDataComplete, tests CanLinkServer itself rather than through
 * Check, and honours BCutHttp between chunks; SyncDoWork returns through out parameters.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using RalmeNix.HttpCommom.Language;
using MelroRex.LaunchUtils;

namespace RalmeNix.HttpCommom
{
    class HttpWebDownload : HttpBase
    {
        public HttpWebDownload(WebHeaderCollection headers, IWebProxy webProxy, bool canLinkServer)
            : base(headers, webProxy, canLinkServer)
        {
            base.NetPriority = NetPriority.PriorityNormal;
            Timeout = 30000;
        }

        public override NetType GetNetType()
        {
            return NetType.HttpWebDownload;
        }

        protected override bool Check()
        {
            return true;
        }

        /// <summary>
        /// Applies the proxy, headers and ReadWriteTimeout, which limits each read from the
        /// response stream.
        /// </summary>
        protected override void SetHttpInfo(ref HttpWebRequest request)
        {
            request.UserAgent = "Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.2; WOW64; Trident/6.0)";
            request.Accept = "text/html, application/xhtml+xml, */*";
            request.Proxy = WebProxy;
            request.AllowAutoRedirect = true;
            request.KeepAlive = true;
            request.ReadWriteTimeout = ReadWriteTimeout;
        }

        public override void DoWork()
        {
            // Example: LocalUrl "a.zip" downloads into "a.zip.tmp".
            string tmpLocalUrl = LocalUrl + ".tmp";
            if (!CanLinkServer)
            {
                if (OnDataComplete != null)
                {
                    OnDataComplete(false, LanguageFactory.LanguageKeys.msg_LocalNetworkUnavailable, null);
                }
                base.WorkState = WorkState.Complete;
                return;
            }
            // A temp path reported by FileUtils.IsEmploy is answered with the stop message, and
            // nothing is requested.
            if (FileUtils.IsEmploy(tmpLocalUrl))
            {
                if (OnDataComplete != null)
                {
                    OnDataComplete(false, LanguageFactory.LanguageKeys.msg_StopHttpConnect, null);
                }
                base.WorkState = WorkState.Complete;
                return;
            }
            FileInfo delInfo = new FileInfo(tmpLocalUrl);

            //有临时文件夹先删除
            if (delInfo.Exists)
            {
                delInfo.Delete();
            }

            // From here on LocalUrl holds the temp path. The cancel, success and error paths below
            // trim ".tmp" back off, so code reading LocalUrl in the middle of a transfer sees the
            // temp name.
            LocalUrl = tmpLocalUrl;

            HttpWebRequest winc = (HttpWebRequest)WebRequest.Create(ServerUrl);
            SetHttpInfo(ref winc);
            winc.ContentLength = 0;
            try
            {
                long totalBytes;
                //获取远程响应
                using (HttpWebResponse wpResponse = winc.GetResponse() as HttpWebResponse)
                {
                    // ContentLength is -1 when the server sends no length; that keeps the
                    // percentage at 0 and is also the value the success result reports.
                    totalBytes = wpResponse.ContentLength;
                    using (Stream responseStream = wpResponse.GetResponseStream())
                    {
                        // Checked again after the response arrives, just before the temp file is
                        // created with FileMode.Create.
                        if (FileUtils.IsEmploy(LocalUrl))
                        {
                            if (OnDataComplete != null)
                            {
                                OnDataComplete(false, LanguageFactory.LanguageKeys.msg_StopHttpConnect, null);
                            }
                            base.WorkState = WorkState.Complete;
                            return;
                        }
                        using (FileStream writeStream = new FileStream(LocalUrl, FileMode.Create))
                        {
                            long currBytes = 0;
                            byte[] buffer = new byte[FileBuffSize];
                            while (true)
                            {
                                // Cancellation is checked before each read. The streams are
                                // disposed explicitly so the file handle is released before the
                                // callback runs.
                                if (BCutHttp)
                                {
                                    winc.Abort();
                                    responseStream.Dispose();
                                    writeStream.Dispose();
                                    LocalUrl = LocalUrl.Substring(0, LocalUrl.Length - ".tmp".Length);
                                    if (OnDataComplete != null)
                                    {
                                        OnDataComplete(false, LanguageFactory.LanguageKeys.msg_StopHttpConnect, null);
                                    }
                                    base.WorkState = WorkState.Complete;
                                    // On cancel the partial temporary file is kept on disk;
                                    // LocalUrl is the final name again.
                                    return;
                                }
                                int byteLength = responseStream.Read(buffer, 0, buffer.Length);
                                if (byteLength == 0)
                                {
                                    break;
                                }
                                writeStream.Write(buffer, 0, byteLength);
                                currBytes += byteLength;
                                // Example: 512 of 2048 bytes gives 25; an unknown or zero length
                                // gives 0 instead of dividing by it.
                                float pre = totalBytes <= 0 ? 0 : (((float)currBytes) / totalBytes) * 100;
                                if (OnDataProcess != null)
                                {
                                    OnDataProcess(pre, currBytes,
                                                 totalBytes);
                                }
                            }
                            writeStream.Flush();
                            writeStream.Close();
                        }
                    }

                }
                // Restores the final name before the move. delInfo still points at the temp file,
                // so MoveTo renames it to the restored LocalUrl.
                if (LocalUrl.EndsWith(".tmp"))
                {
                    LocalUrl = LocalUrl.Substring(0, LocalUrl.Length - ".tmp".Length);
                }
                // If the target file already exists, it is replaced by the new download.
                if (File.Exists(LocalUrl))
                {
                    File.Delete(LocalUrl);
                }
                delInfo.MoveTo(LocalUrl);
                if (OnDataComplete != null)
                {
                    // The success result is the byte count from the Content-Length header as
                    // invariant text, not the count actually written.
                    OnDataComplete(true, totalBytes.ToString(CultureInfo.InvariantCulture), null);
                }
            }
            catch (Exception ex)
            {
                // Restores the final name so the log and later calls use it. The partly written
                // temp file stays on disk until the next attempt deletes it.
                if (LocalUrl.EndsWith(".tmp"))
                {
                    LocalUrl = LocalUrl.Substring(0, LocalUrl.Length - ".tmp".Length);
                }

                if (OnDataComplete != null)
                {
                    OnDataComplete(false, LanguageFactory.LanguageKeys.msg_DownloadFileException + "！", ex);
                }
                Log.Write(Log.LogType.Error, "下载失败",
                          "localUrl:" + LocalUrl +
                          "  serurl:" + ServerUrl +
                          "   " + ex, "HttpWebDownload.DoWork");
            }
            // Reached after success and after errors; the early returns set Complete themselves.
            base.WorkState = WorkState.Complete;

        }

        /// <summary>
        /// 同步下载
        /// </summary>
        /// <param name="retVal"></param>
        /// <param name="ex"></param>
        /// <returns></returns>
        public override bool SyncDoWork(out string retVal, out Exception ex)
        {
            // Synchronous variant without the CanLinkServer check or cancellation. It returns
            // false with "file is downloading" when FileUtils.IsEmploy reports the temp path,
            // false with ex set on errors, and true with the Content-Length value in retVal.
            retVal = "";
            ex = null;
            string tmpLocalUrl = LocalUrl + ".tmp";

            if (FileUtils.IsEmploy(tmpLocalUrl))
            {
                retVal = "file is downloading";
                return false;
            }
            FileInfo delInfo = new FileInfo(tmpLocalUrl);

            //有临时文件夹先删除
            if (delInfo.Exists)
            {
                delInfo.Delete();
            }

            LocalUrl = tmpLocalUrl;

            HttpWebRequest winc = (HttpWebRequest)WebRequest.Create(ServerUrl);
            SetHttpInfo(ref winc);
            winc.ContentLength = 0;
            try
            {
                long totalBytes;
                //获取远程响应
                using (HttpWebResponse wpResponse = winc.GetResponse() as HttpWebResponse)
                {
                    totalBytes = wpResponse.ContentLength;
                    using (Stream responseStream = wpResponse.GetResponseStream())
                    {
                        using (FileStream writeStream = new FileStream(LocalUrl, FileMode.Create))
                        {
                            long currBytes = 0;
                            byte[] buffer = new byte[FileBuffSize];
                            while (true)
                            {
                                int byteLength = responseStream.Read(buffer, 0, buffer.Length);
                                if (byteLength == 0)
                                {
                                    break;
                                }
                                writeStream.Write(buffer, 0, byteLength);
                                currBytes += byteLength;
                                float pre = totalBytes <= 0 ? 0 : (currBytes / (float)totalBytes) * 100;
                                if (OnDataProcess != null)
                                {
                                    OnDataProcess(pre, currBytes,
                                                 totalBytes);
                                }
                            }
                            writeStream.Flush();
                            writeStream.Close();
                        }
                    }

                }
                if (LocalUrl.EndsWith(".tmp"))
                {
                    LocalUrl = LocalUrl.Substring(0, LocalUrl.Length - ".tmp".Length);
                }
                // Any existing file at the final path is replaced, as in DoWork.
                if (File.Exists(LocalUrl))
                {
                    File.Delete(LocalUrl);
                }
                delInfo.MoveTo(LocalUrl);
                retVal = totalBytes.ToString(CultureInfo.InvariantCulture)
                    ;
            }
            catch (Exception exce)
            {
                if (LocalUrl.EndsWith(".tmp"))
                {
                    LocalUrl = LocalUrl.Substring(0, LocalUrl.Length - ".tmp".Length);
                }
                Log.Write(Log.LogType.Error, "下载失败",
                          "localUrl:" + LocalUrl +
                          "  serurl:" + ServerUrl +
                          "   " + exce, "HttpWebDownload.DoWork");
                ex = exce;
                return false;
            }
            return true;

        }
    }
}
