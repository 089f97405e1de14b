/*
 * Uploads a local file, optionally starting at a byte offset, to a server as a single
 * multipart/form-data request body and passes the server's reply to callbacks. DoWork runs Check
 * when BCheck is set, opens the file, and builds the boundary. It then sets the request headers
 * through SetHttpInfo, builds the leading form fields with CreateFormStart, streams the file in
 * FileBuffSize chunks with progress reports, and writes the closing delimiter. The values stored
 * by SetReq and the boundary kept in strDateTimeTicks are shared by these steps, so SetReq must be
 * called before either work method. SyncDoWork does the same transfer without Check or
 * cancellation and returns its outcome through out parameters instead of OnDataComplete.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using RalmeNix.HttpCommom.Language;
using MelroRex.LaunchUtils;

namespace RalmeNix.HttpCommom
{
    class HttpUpLoad : HttpBase
    {
        /// <summary>
        /// Boundary text: it holds the bare boundary while SetHttpInfo writes the Content-Type
        /// header, then gains a leading "--" to serve as the delimiter line inside the body.
        /// </summary>
        private string strDateTimeTicks;
        /// <summary>
        /// Byte offset to start reading the file from, kept as text and parsed with Convert.ToInt64
        /// by each work method; null or empty means start at byte 0.
        /// </summary>
        private string chunkSize;
        /// <summary>
        /// Optional value sent as the chunkPath form field; the field is left out of the form
        /// entirely when this is null or empty.
        /// </summary>
        private string chunkPath;
        /// <summary>
        /// File name without its directory, placed in the filename attribute of the file part.
        /// </summary>
        private string strFileName;
        /// <summary>
        /// Sent unchanged as the filemd5 form field.
        /// </summary>
        private string _fileMd5;
        /// <summary>
        /// Sent as the unzip form field, "1" for true and "0" for false.
        /// </summary>
        private bool _unzip;

        /// <summary>
        /// Stores the per-upload form values; chunkSize and chunkPath default to null, which means
        /// upload the whole file and send no chunkPath field.
        /// </summary>
        public void SetReq(bool unzip, string md5, string chunkSize = null, string chunkPath = null)
        {
            _unzip = unzip;
            _fileMd5 = md5;
            this.chunkSize = chunkSize;
            this.chunkPath = chunkPath;
        }

        public HttpUpLoad(WebHeaderCollection headers, IWebProxy webProxy, bool canLinkServer)
            : base(headers, webProxy, canLinkServer)
        {
            base.NetPriority = NetPriority.PriorityNormal;
            // Timeout is in milliseconds once SetHttpInfo copies it onto the request, so 30000000
            // allows 30000 seconds, about eight hours and twenty minutes.
            Timeout = 30000000;
        }

        public override NetType GetNetType()
        {
            return NetType.HttpUpload;
        }

        /// <summary>
        /// Rejects the upload before any connection is opened. Conditions are tested in order: link
        /// allowed, server URL present, local path present, local file exists. Each failure calls
        /// OnDataComplete with a JSON-shaped result whose resultCode is -1 and an exception
        /// carrying the same message, marks the work Complete, and returns false.
        /// </summary>
        protected override bool Check()
        {
            if (!CanLinkServer)
            {
                if (OnDataComplete != null)
                {
                    OnDataComplete(
                        false,
                        "{\"serverResult\":{\"resultCode\":\"-1\",\"resultMessage\":\"" +
                        LanguageFactory.LanguageKeys.msg_LocalNetworkUnavailable + "!\"}}",
                        new Exception(LanguageFactory.LanguageKeys.msg_LocalNetworkUnavailable));
                }
                base.WorkState = WorkState.Complete;
                return false;
            }
            if (string.IsNullOrEmpty(ServerUrl))
            {
                if (OnDataComplete != null)
                {
                    OnDataComplete(false, "{\"serverResult\":{\"resultCode\":\"-1\",\"resultMessage\":\"服务器地址为空!\"}}",
                        new Exception("服务器地址为空"));
                }
                base.WorkState = WorkState.Complete;
                return false;
            }
            if (string.IsNullOrEmpty(LocalUrl))
            {
                if (OnDataComplete != null)
                {
                    OnDataComplete(
                        false,
                        "{\"serverResult\":{\"resultCode\":\"-1\",\"resultMessage\":\"" +
                        LanguageFactory.LanguageKeys.msg_LocalFileDirEmpty + "!\"}}",
                        new Exception(LanguageFactory.LanguageKeys.msg_LocalFileDirEmpty));
                }
                base.WorkState = WorkState.Complete;
                return false;
            }
            // A path that names a directory rather than a file also fails here, since
            // FileInfo.Exists is false for directories.
            FileInfo fileInfo = new FileInfo(LocalUrl);
            if (!fileInfo.Exists)
            {
                if (OnDataComplete != null)
                {
                    OnDataComplete(
                        false,
                        "{\"serverResult\":{\"resultCode\":\"-1\",\"resultMessage\":\"" +
                        LanguageFactory.LanguageKeys.msg_LocalDirFileNotExist + "!\"}}",
                        new Exception(LanguageFactory.LanguageKeys.msg_LocalDirFileNotExist));
                }
                base.WorkState = WorkState.Complete;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Must run while strDateTimeTicks still holds the bare boundary, because the header
        /// declares it without the leading "--" that the body's delimiter lines add.
        /// </summary>
        protected override void SetHttpInfo(ref HttpWebRequest request)
        {
            request.Headers = WebHeaders;
            request.Proxy = WebProxy;
            request.Timeout = Timeout;
            request.Accept = @" */*";
            request.Method = StrHttpMethod;
            request.AllowAutoRedirect = true;
            // With write buffering off, the body goes out as it is written, so the ContentLength
            // set by the work methods must match the bytes written exactly.
            request.AllowWriteStreamBuffering = false;
            request.KeepAlive = true;
            request.UserAgent =
                @" Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; Trident/4.0; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0; .NET4.0C; .NET4.0E; InfoPath.3)";
            // A new, empty cookie container for each request, so no cookies carry over between
            // uploads.
            CookieContainer cookieContainer = new CookieContainer();
            request.CookieContainer = cookieContainer;
            request.ContentType = @"multipart/form-data; boundary=" + strDateTimeTicks;
        }


        /// <summary>
        /// Builds every multipart part that comes before the file bytes, ending with the file
        /// part's headers and the blank line after which the raw file content follows. It expects
        /// strDateTimeTicks to already carry the "--" prefix and strFileName to be set, which both
        /// work methods arrange first. Each value part is the delimiter, a Content-Disposition
        /// line, a blank line, the value and CRLF, so the next delimiter starts on its own line.
        /// </summary>
        private string CreateFormStart(long fileByteCount)
        {
            StringBuilder form = new StringBuilder();
            form.Append(strDateTimeTicks);

            form.Append("\r\nContent-Disposition: form-data; name=\"unzip\"");
            form.Append("\r\n\r\n");
            form.Append(_unzip ? "1" : "0");
            form.Append("\r\n");

            form.Append(strDateTimeTicks);
            form.Append("\r\nContent-Disposition: form-data; name=\"dirType\"");
            form.Append("\r\n\r\n");
            // dirType and isContinue are always sent as "1", whatever SetReq received.
            form.Append("1");
            form.Append("\r\n");

            form.Append(strDateTimeTicks);
            form.Append("\r\nContent-Disposition: form-data; name=\"fileName\"");
            form.Append("\r\n\r\n");
            // fileName carries the full local path from LocalUrl, whereas the file part's filename
            // attribute below carries only the name from strFileName.
            form.Append(LocalUrl);
            form.Append("\r\n");

            form.Append(strDateTimeTicks);
            form.Append("\r\nContent-Disposition: form-data; name=\"isContinue\"");
            form.Append("\r\n\r\n");
            form.Append("1");
            form.Append("\r\n");

            form.Append(strDateTimeTicks);
            form.Append("\r\nContent-Disposition: form-data; name=\"filemd5\"");
            form.Append("\r\n\r\n");
            form.Append(_fileMd5);
            form.Append("\r\n");

            form.Append(strDateTimeTicks);
            form.Append("\r\nContent-Disposition: form-data; name=\"fileSize\"");
            form.Append("\r\n\r\n");
            // fileSize is the count of bytes actually sent, that is, the remainder after the
            // offset rather than the whole file; a 5000-byte file with offset 1024 sends 3976.
            form.Append(fileByteCount);
            form.Append("\r\n");

            if (!string.IsNullOrEmpty(chunkPath))
            {
                form.Append(strDateTimeTicks);
                form.Append("\r\nContent-Disposition: form-data; name=\"chunkPath\"");
                form.Append("\r\n\r\n");
                form.Append(chunkPath);
                form.Append("\r\n");
            }


            form.Append(strDateTimeTicks);
            form.Append("\r\nContent-Disposition: form-data; name=\"fileItem\"; filename=\"");
            form.Append(strFileName);
            form.Append("\"");
            form.Append("\r\nContent-Type: ");
            form.Append("application/octet-stream");
            form.Append("\r\n\r\n");
            return form.ToString();
        }

        public override void DoWork()
        {
            if (BCheck && !Check())
            {
                return;
            }
            // The offset is parsed before the request is created; the local variable shadows the
            // string field of the same name.
            long chunkSize = 0;
            if (!string.IsNullOrEmpty(this.chunkSize))
            {
                chunkSize = Convert.ToInt64(this.chunkSize);
            }

            HttpWebRequest win = (HttpWebRequest)WebRequest.Create(ServerUrl);
            FileStream fs = new FileStream(LocalUrl, FileMode.Open, FileAccess.Read);
            long totalByte = fs.Length;
            // The offset applies only when it is positive and smaller than the file. A 5000-byte
            // file with chunkSize "1024" starts at byte 1024 and sends 3976 bytes, while an offset
            // of 5000 or more falls back to sending all 5000. The stream was just opened at
            // position 0, so seeking from Current equals seeking from the start.
            if (chunkSize > 0 && chunkSize < totalByte)
            {
                fs.Seek(chunkSize, SeekOrigin.Current);
                totalByte = fs.Length - chunkSize;
            }
            strFileName = Path.GetFileName(LocalUrl);
            // The boundary is the run of dashes followed by the current tick count in lowercase
            // hex.
            strDateTimeTicks = @"-----------------------" + DateTime.Now.Ticks.ToString("x");
            SetHttpInfo(ref win);
            // Order matters here: SetHttpInfo above has already placed the bare boundary in the
            // header, and from this point the body parts use the "--" form.
            strDateTimeTicks = "--" + strDateTimeTicks;
            string formStart = CreateFormStart(totalByte);
            byte[] formStartByte = Encoding.UTF8.GetBytes(formStart);

            // The closing delimiter is the body delimiter followed by "--", preceded by CRLF to
            // end the file bytes.
            string formEnd = "\r\n" + strDateTimeTicks + "--\r\n";
            byte[] formEndByte = Encoding.UTF8.GetBytes(formEnd);
            // Example: with 300 bytes of form start, 3976 file bytes and a 50-byte ending,
            // ContentLength is 4326, and the written body must match it byte for byte.
            win.ContentLength = formStartByte.Length + totalByte + formEndByte.Length;


            byte[] buff = new byte[FileBuffSize];
            try
            {
                using (Stream wpPostStream = win.GetRequestStream())
                {
                    long sendTotalByte = 0;

                    wpPostStream.Write(formStartByte, 0, formStartByte.Length);


                    // BCutHttp is checked before each read, so cancellation takes effect between
                    // chunks. On cancel, the request is aborted and the loop exits, and BCutHttp
                    // is checked again after the try block.
                    while (true)
                    {
                        //读取字节
                        if (BCutHttp)
                        {
                            win.Abort();
                            base.WorkState = WorkState.Complete;
                            break;
                        }
                        int byteCount = fs.Read(buff, 0, buff.Length);
                        if (byteCount == 0)
                        {
                            break;
                        }

                        //写入请求流
                        wpPostStream.Write(buff, 0, byteCount);

                        sendTotalByte += byteCount;

                        // Percentage sent so far; 1988 of 3976 bytes gives 50. An empty remainder
                        // never reaches this line, because the first read returns 0.
                        float pre = (sendTotalByte / (float)totalByte) * 100;


                        //更新进度
                        if (OnDataProcess != null)
                        {
                            OnDataProcess(pre, sendTotalByte, totalByte);
                        }

                    }
                    wpPostStream.Write(formEndByte, 0, formEndByte.Length);
                }
            }
            catch (Exception exce)
            {
                // The file stream is not in a using block, so it is closed by hand both here and
                // on the normal path below.
                fs.Close();
                if (OnDataComplete != null)
                {
                    OnDataComplete(
                        false,
                        "{\"serverResult\":{\"resultCode\":\"-1\",\"resultMessage\":\"" +
                        LanguageFactory.LanguageKeys.msg_FileUploadRequestException + "\"}}",
                        exce);
                }
                base.WorkState = WorkState.Complete;
                Log.Write(Log.LogType.Error, "上传请求失败",
                          "localUrl:" + LocalUrl +
                          "  serurl:" + ServerUrl +
                          "   " + exce, "HttpUpload.DoWork");
                return;
            }
            fs.Close();

            // Reports a cancellation that left the sending loop without reaching the catch block,
            // passing a null exception.
            if (BCutHttp)
            {
                win.Abort();
                if (OnDataComplete != null)
                {
                    OnDataComplete(
                        false,
                        "{\"serverResult\":{\"resultCode\":\"-1\",\"resultMessage\":\"" +
                        LanguageFactory.LanguageKeys.msg_StopHttpConnect + "\"}}", null);
                }
                base.WorkState = WorkState.Complete;
                return;
            }
            try
            {

                //获取远程响应
                using (HttpWebResponse wpResponse = win.GetResponse() as HttpWebResponse)
                {
                    using (Stream responseStream = wpResponse.GetResponseStream())
                    {
                        using (StreamReader sRead = new StreamReader(responseStream, Encoding.UTF8))
                        {
                            if (OnDataComplete != null)
                            {
                                // The whole response body, decoded as UTF-8, is the success
                                // result; its content is not inspected here.
                                OnDataComplete(true, sRead.ReadToEnd(), null);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures here include HTTP error statuses, since GetResponse throws WebException
                // for them; the caller gets the response-exception message together with the
                // exception.
                if (OnDataComplete != null)
                {
                    OnDataComplete(
                        false,
                        "{\"serverResult\":{\"resultCode\":\"-1\",\"resultMessage\":\"" +
                        LanguageFactory.LanguageKeys.msg_FileUploadResponseException + "！\"}}",
                        ex);
                }
                Log.Write(Log.LogType.Error, "上传响应失败",
                          "localUrl:" + LocalUrl +
                          "  serurl:" + ServerUrl +
                          "   " + ex, "HttpUpload.DoWork");
            }
            // Reached after both success and response failure, but not after the earlier returns,
            // which set Complete themselves.
            base.WorkState = WorkState.Complete;

        }

        /// <summary>
        /// 同步上传
        /// </summary>
        /// <param name="returnMsg"></param>
        /// <param name="ex"></param>
        /// <returns></returns>
        public override bool SyncDoWork(out string returnMsg, out Exception ex)
        {
            // Runs the upload on the calling thread without Check, cancellation or OnDataComplete,
            // though OnDataProcess still receives progress. On failure returnMsg stays empty and
            // ex holds the exception.
            returnMsg = "";
            ex = null;
            long chunkSize = 0;
            if (!string.IsNullOrEmpty(this.chunkSize))
            {
                chunkSize = Convert.ToInt64(this.chunkSize);
            }
            HttpWebRequest win = (HttpWebRequest)WebRequest.Create(ServerUrl);
            FileStream fs = new FileStream(LocalUrl, FileMode.Open, FileAccess.Read);
            long totalByte = fs.Length;
            // Any positive offset is applied here, without the comparison against the file length
            // that DoWork makes.
            if (chunkSize > 0)
            {
                fs.Seek(chunkSize, SeekOrigin.Current);
                totalByte = fs.Length - chunkSize;
            }
            strFileName = Path.GetFileName(LocalUrl);
            strDateTimeTicks = @"-----------------------" + DateTime.Now.Ticks.ToString("x");
            SetHttpInfo(ref win);
            // Same boundary sequence as DoWork: the bare boundary goes in the header, and the "--"
            // form is used in the body.
            strDateTimeTicks = "--" + strDateTimeTicks;
            string formStart = CreateFormStart(totalByte);
            byte[] formStartByte = Encoding.UTF8.GetBytes(formStart);

            string formEnd = "\r\n" + strDateTimeTicks + "--\r\n";
            byte[] formEndByte = Encoding.UTF8.GetBytes(formEnd);
            win.ContentLength = formStartByte.Length + totalByte + formEndByte.Length;


            byte[] buff = new byte[FileBuffSize];
            try
            {
                using (Stream wpPostStream = win.GetRequestStream())
                {
                    long sendTotalByte = 0;

                    wpPostStream.Write(formStartByte, 0, formStartByte.Length);


                    while (true)
                    {
                        int byteCount = fs.Read(buff, 0, buff.Length);
                        if (byteCount == 0)
                        {
                            break;
                        }
                        wpPostStream.Write(buff, 0, byteCount);

                        sendTotalByte += byteCount;

                        float pre = (sendTotalByte / (float)totalByte) * 100;

                        if (OnDataProcess != null)
                        {
                            OnDataProcess(pre, sendTotalByte, totalByte);
                        }

                    }
                    wpPostStream.Write(formEndByte, 0, formEndByte.Length);
                    fs.Close();
                }

            }
            catch (Exception exce)
            {
                fs.Close();
                Log.Write(Log.LogType.Error, "上传请求失败",
                          "localUrl:" + LocalUrl +
                          "  serurl:" + ServerUrl +
                          "   " + exce, "HttpUpload.DoWork");
                ex = exce;
                return false;
            }
            fs.Close();

            try
            {

                //获取远程响应
                using (HttpWebResponse wpResponse = win.GetResponse() as HttpWebResponse)
                {
                    using (Stream responseStream = wpResponse.GetResponseStream())
                    {
                        using (StreamReader sRead = new StreamReader(responseStream, Encoding.UTF8))
                        {
                            returnMsg = sRead.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception ex1)
            {
                Log.Write(Log.LogType.Error, "上传响应失败",
                          "localUrl:" + LocalUrl +
                          "  serurl:" + ServerUrl +
                          "   " + ex1, "HttpUpload.DoWork");
                ex = ex1;
                return false;
            }
            // True is returned only when both the send and the response read succeeded, with
            // returnMsg holding the full UTF-8 response body.
            return true;

        }
    }
}
