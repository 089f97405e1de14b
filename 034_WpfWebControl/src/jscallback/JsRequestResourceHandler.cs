/*
 * Answers one CEF resource request per instance, in one of two ways. It can invoke a method on the
 * bound JsHtmlCallBackBase object by name, or map URLs containing FakeHttpDomain onto files under
 * CurrentPathRight. ProcessRequest decides what to serve and records it in _responseData,
 * _strLocalPath and _responseStatus. GetResponseHeaders reports status, headers, MIME type and
 * length from that state. ReadResponse then streams the bytes across repeated calls, advancing
 * _pos. A static extension-to-MIME table is built once and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Collections.Specialized;
using System.Reflection;
using System.Text;
using MelroRex.LaunchUtils;
using Xilium.CefGlue;
using Xilium.CefGlue.Helpers.Log;

namespace WpfWebControl.jscallback
{
    public class JsRequestResourceHandler : CefResourceHandler, ICloneable
    {
        /// <summary>
        /// Set only from a method call's result; when present, it takes precedence over any file
        /// path.
        /// </summary>
        private byte[] _responseData;
        /// <summary>
        /// Stays 200 unless a path falls outside the base folder or is missing (404), or processing
        /// throws (500).
        /// </summary>
        private int _responseStatus = 200;
        /// <summary>
        /// Read offset into either _responseData or the file, advanced by each ReadResponse call.
        /// </summary>
        private int _pos;
        private string _strLocalPath = "";
        /// <summary>
        /// Chunk size in bytes for file reads and skips.
        /// </summary>
        private const int UnitSize = 32768;

        readonly JsHtmlCallBackBase _bindObj;
        readonly ILogger _logger;
        private static Dictionary<string, string> _typeDictionary;
        /// <summary>
        /// Comma-separated ".ext:type" pairs; spaces are stripped before parsing.
        /// </summary>
        private static string _mineTypes = ".css:text/css,.gif:image/gif,.html:text/html,.ico:image/x-icon,.jpeg:image/jpeg,.jpg:image/jpeg,.js:application/javascript,.json:application/json,.pdf:application/pdf,.png:image/png,.svg:image/svg+xml,.swf:application/x-shockwave-flash,.tiff:image/tiff,.txt:text/plain,.wav:audio/x-wav,.wma:audio/x-ms-wma,.wmv:video/x-ms-wmv,.xml:text/xml";

        public JsRequestResourceHandler(JsHtmlCallBackBase obj)
            :
                this(
        obj,
        new NLogLogger("JsRequestResourceHandler")
          )
        {
            
        }

        public JsRequestResourceHandler(JsHtmlCallBackBase obj,ILogger logger)
        {
            _bindObj = obj;
            if (_typeDictionary == null)
            {
                InitDictionary();
            }
            
            // A null logger throws after _bindObj is stored and the table is built.
            if (logger == null)
                throw new ArgumentNullException("logger");
            _logger = logger;
        }



        private static void InitDictionary()
        {
            _typeDictionary = new Dictionary<string, string>();
            _mineTypes = _mineTypes.Replace(" ", "");
            foreach (var item in _mineTypes.Split(','))
            {
                var keyValue = item.Split(':');
                // Items without a colon are skipped. Dictionary.Add throws if an extension appears
                // twice.
                if (keyValue.Count() >= 2)
                {
                    _typeDictionary.Add(keyValue[0], keyValue[1]);
                }
            }
        }

        /**
         * 获取文件类型，主要是根据扩展名判断
         * 判断不出来，就认为是json
         * */
        private static string GetMineType(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return "application/json";
            }
            // Uses the text after the last dot, compared case-insensitively; for example
            // "app.min.JS" gives ".JS" and so application/javascript. A path with no dot, like
            // "C:\dir.v2\file", gives ".v2\file", which matches nothing and falls back to
            // application/json.
            var index = filePath.LastIndexOf('.');
            if (index != -1)
            {
                var extension = filePath.Substring(index);
                foreach(var key in _typeDictionary)
                {
                    if(string.Compare(key.Key,extension,StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        return key.Value;
                    }
                }
            }
            return "application/json";
        }

        /// <summary>
        /// 判断路径是否位于本地根目录之内
        /// </summary>
        private static bool IsInsideBaseFolder(string filePath)
        {
            try
            {
                var basePath = JsHtmlCallBackBase.CurrentPathRight;
                // The base folder is normalized to a full path with exactly one trailing
                // separator, so base "C:\web" does not accept "C:\website\x".
                var baseFull = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath)
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                var fullPath = Path.GetFullPath(filePath);
                // GetFullPath resolves ".." segments, so "base\..\x" lands outside and fails. Any
                // exception from bad path characters returns false.
                return fullPath.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 检查目录是否存在，没有则创建
        /// </summary>
        private void CheckFolder(string filePath)
        {
            var folderPathName = FileUtils.GetFilePath(filePath);
            if (!Directory.Exists(folderPathName))
            {
                // Creates the parent folder so the following write does not fail on a missing
                // directory.
                FileUtils.CreatePath(folderPathName);
            }
        }


        protected override bool ProcessRequest(CefRequest request, CefCallback callback)
        {
            try
            {
                if (request.Method.Equals("POST", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Returning false here makes CEF cancel the request.
                    if (request.PostData == null) return false;
                    // Only the first post data element is read, decoded as UTF-8.
                    var cefPostDataElement = request.PostData.GetElements()[0];
                    var requestStr = Encoding.UTF8.GetString(cefPostDataElement.GetBytes());
                    if (request.Url.Contains(JsHtmlCallBackBase.FakeHttpDomain))
                    {
                        // The URL's FakeHttpDomain part is replaced with the base folder path.
                        // After the body is written, _strLocalPath stays set, so the response
                        // streams the saved file back with its MIME type.
                        _strLocalPath = request.Url.Replace(JsHtmlCallBackBase.FakeHttpDomain,
                            JsHtmlCallBackBase.CurrentPathRight);
                        if (!IsInsideBaseFolder(_strLocalPath))
                        {
                            _strLocalPath = "";
                            _responseStatus = 404;
                        }
                        else
                        {
                            CheckFolder(_strLocalPath);
                            File.WriteAllText(_strLocalPath, requestStr,Encoding.UTF8);
                        }

                    }
                    else
                    {
                        // The entries after the first, in parse order, become positional
                        // arguments, so the "method" entry is expected first. For example,
                        // "method=Foo&a=1&b=2" calls Foo with the values of a and b.
                        var query = UriHelper.GetQueryString(requestStr, new UTF8Encoding(false));
                        object[] args = null;

                        if (query.Count > 1)
                        {
                            args = new object[query.Count - 1];
                            for (int i = 0; i < args.Length; i++)
                            {
                                args[i] = query[i + 1];
                            }
                        }
                        var funcName = query["method"];
                        // GetMethod finds a public method by name. Overloads cause an
                        // AmbiguousMatchException, and a wrong argument count makes Invoke throw;
                        // both are caught below and answered with 500.
                        var method = _bindObj.GetType().GetMethod(funcName);
                        if (method != null)
                        {
                            var result = method.Invoke(_bindObj, args);
                            // A null result leaves no data and an empty path, so ReadResponse
                            // returns false at once and the body is empty.
                            if (result != null)
                            {
                                _responseData = System.Text.Encoding.UTF8.GetBytes(result.ToString());
                                _pos = 0;
                            }
                        }
                        _strLocalPath = "";
                    }


                }
                else
                {
                    if (request.Url.Contains(JsHtmlCallBackBase.FakeHttpDomain))
                    {
                        _strLocalPath = request.Url.Replace(JsHtmlCallBackBase.FakeHttpDomain,
                            JsHtmlCallBackBase.CurrentPathRight);

                        // The fragment, then the query, is cut off before URL-decoding. For
                        // example ".../page.html?x=1#top" becomes ".../page.html", while an
                        // encoded %3F stays part of the file name.
                        var index = _strLocalPath.IndexOf("#", StringComparison.Ordinal);
                        if (index != -1)
                        {

                            _strLocalPath = _strLocalPath.Substring(0, index);
                        }
                        var fileIndex = _strLocalPath.IndexOf("?", StringComparison.Ordinal);
                        if (fileIndex != -1)
                        {

                            _strLocalPath = _strLocalPath.Substring(0, fileIndex);
                        }
                        _strLocalPath = HttpUtils.UrlDecode(_strLocalPath, Encoding.UTF8);
                        // Containment is checked on the decoded path, after the URL's escapes have
                        // been resolved.
                        if (!IsInsideBaseFolder(_strLocalPath))
                        {
                            _strLocalPath = "";
                            _responseStatus = 404;
                        }
                        else if (!File.Exists(_strLocalPath))
                        {
                            _responseStatus = 404;
                        }

                    }

                    else if (request.Url.Contains("crossdomain.xml"))
                    {
                        // The path is fixed under the base folder's Flash directory, whatever the
                        // rest of the URL holds.
                        _strLocalPath = JsHtmlCallBackBase.CurrentPathRight + "Flash/crossdomain.xml";

                        if (!File.Exists(_strLocalPath))
                        {
                            _responseStatus = 404;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                _responseStatus = 500;
                _logger.Error("JsRequestResourceHandler: Js调用C#出错了", ex);


            }

            lock (SyncRoot)
            {

                // Continue tells CEF that headers are ready. Returning true even after an error
                // lets the 404 or 500 status be delivered.
                callback.Continue();
            }
            return true;
        }

        protected override void GetResponseHeaders(CefResponse response, out long responseLength, out string redirectUrl)
        {

            response.Status = _responseStatus;

            response.StatusText = "OK";

            var headers = new NameValueCollection(StringComparer.InvariantCultureIgnoreCase);
            headers.Add("Cache-Control", "no-cache");
            // Responses are never cached, are readable from any origin, and advertise byte ranges.
            headers.Add("Access-Control-Allow-Origin", "*");
            headers.Add("Accept-Ranges", "bytes");
            response.SetHeaderMap(headers);


            // -1 means unknown length, used when there is neither a method result nor a file path.
            responseLength = -1;
            if (_responseData != null)
            {

                // Method results are always labelled text/html, whatever they contain.
                response.MimeType = "text/html";
                responseLength =  _responseData.Length;
            }
            else if( !string.IsNullOrEmpty(_strLocalPath))
            {

                response.MimeType = GetMineType(_strLocalPath);
                responseLength = FileUtils.GetFileSize(_strLocalPath);
            }

            redirectUrl = null;
        }

        protected override bool ReadResponse(Stream response, int bytesToRead, out int bytesRead, CefCallback callback)
        {
            if (_responseData == null && string.IsNullOrEmpty(_strLocalPath))
            {
                bytesRead = 0;
                return false;
            }

            if (bytesToRead == 0)
            {
                bytesRead = 0;
                return false;
            }

            if (_responseData != null)
            {
                if (_pos >= _responseData.Length)
                {
                    bytesRead = 0;
                    return false;
                }

                // Example: a 100-byte result read with bytesToRead 64 writes 64 bytes, then 36,
                // then returns false.
                var count = Math.Min(bytesToRead, _responseData.Length - _pos);
                response.Write(_responseData, _pos, count);
                _pos += count;
                bytesRead = count;
                return true;
            }

            bytesRead = 0;
            if (!File.Exists(_strLocalPath))
            {
                return false;
            }


            // The file is reopened on every call and positioned at _pos. A seekable stream uses
            // Seek; otherwise bytes are read and discarded in UnitSize chunks. Only the
            // StreamReader's BaseStream is used, so bytes are copied raw.
            using (var sr = new StreamReader(_strLocalPath))
            {
                var buffer = new byte[UnitSize];
                if (sr.BaseStream.CanSeek)
                {
                    sr.BaseStream.Seek(_pos, SeekOrigin.Begin);
                }
                else
                {
                    int skip = _pos;
                    while (skip != 0)
                    {
                        int skipOnce = skip > UnitSize ? UnitSize : skip;
                        if (sr.BaseStream.Read(buffer, 0, skipOnce) == 0) break;  // eof
                        skip -= skipOnce;
                    }
                }

                int bytesLeftToRead = bytesToRead;
                // Fills up to bytesToRead in UnitSize pieces and stops early at end of file; for
                // example, bytesToRead 65536 takes two 32768-byte reads.
                while (bytesLeftToRead != 0)
                {
                    int loadBytes = bytesLeftToRead > UnitSize ? UnitSize : bytesLeftToRead;
                    int readCount = sr.BaseStream.Read(buffer, 0, loadBytes);
                    if (readCount == 0) break;  // eof

                    response.Write(buffer, 0, readCount);
                    bytesLeftToRead -= readCount;
                    bytesRead += readCount;
                }
                sr.Close();
                
            }
            _pos += bytesRead;

            return true;
           

            
        }

        /// <summary>
        /// Cookies are neither sent with these requests nor stored from them.
        /// </summary>
        protected override bool CanGetCookie(CefCookie cookie)
        {
            return false;
        }

        protected override bool CanSetCookie(CefCookie cookie)
        {
            return false;
        }

        protected override void Cancel()
        {

        }

        public object Clone()
        {
            // The clone shares only the bound object and gets a default logger. Status, path, data
            // and offset start fresh.
            return new JsRequestResourceHandler(_bindObj);
        }
    }
}
