/*
 * Downloads a URL into a local file on a BackgroundWorker thread, resuming from the length of any
 * file already at that path and reporting progress and completion through the two callback
 * properties. StartDownload stores the path and URL in fields and starts the worker, whose DoWork
 * reads them, so both callbacks run on the worker thread. DownloadAbort only sets a flag that the
 * read loop checks before each block.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;

namespace RalmeNix.Aiplayer.DownLoad
{
    public class HttpDownLoad
    {
        private const int FileBufferSize = 4096;
        private bool _downloadAbort;
        private BackgroundWorker _worker;
        private string _strFileName;
        private string _httpUrl;
        private IWebProxy _proxy;

        public HttpDownLoad(IWebProxy proxy)
        {
            _downloadAbort = false;
            _worker = new BackgroundWorker() { WorkerReportsProgress = true};
            _worker.DoWork += DoWork;
            _proxy = proxy;
        }

        public void DownloadAbort()
        {
            _downloadAbort = true;
        }

        private void DoWork(object sender, DoWorkEventArgs e)
        {
            long lStartPos = 0;
            FileStream writeStream;
            if (File.Exists(_strFileName))
            {
                // An existing file is treated as a partial download: OpenWrite starts at position
                // 0, so the seek from Current to the length moves to the end and new bytes are
                // appended.
                writeStream = File.OpenWrite(_strFileName);
                lStartPos = writeStream.Length;
                writeStream.Seek(lStartPos, SeekOrigin.Current); //移动文件流中的当前指针   
            }
            else
            {
                writeStream = new FileStream(_strFileName, FileMode.Create);
                lStartPos = 0;
            }
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(_httpUrl);
                request.Proxy = _proxy;
                // This first request is used only to learn the full size; a 500-byte local file
                // with a ContentLength of 500 reports (100, 500, 500) and completes without
                // reading the body.
                var totalSizeLong = request.GetResponse().ContentLength;
                if (totalSizeLong == lStartPos)
                {
                    writeStream.Close();
                    if(OnDataProcess!=null)OnDataProcess(100, totalSizeLong, totalSizeLong);
                    if (OnDataComplete != null) OnDataComplete(true, "下载完成", null);
                    return;
                }
                // The request above has been sent, so the rest is asked for with a new request; the
                // cast to int limits the resume offset to files under 2 GB.
                if (lStartPos > 0)
                {
                    request.GetResponse().Close();
                    request = (HttpWebRequest)WebRequest.Create(_httpUrl);
                    request.Proxy = _proxy;
                    request.AddRange((int)lStartPos);
                    // A server that ignores the range sends the whole body again, so the file is
                    // emptied and rewritten from the start.
                    if (((HttpWebResponse)request.GetResponse()).StatusCode != HttpStatusCode.PartialContent)
                    {
                        writeStream.SetLength(0);
                        writeStream.Seek(0, SeekOrigin.Begin);
                    }
                }
                var responseStream = request.GetResponse().GetResponseStream();
                var buffer = new byte[FileBufferSize];
                if (responseStream != null)
                {
                    int nReadSize;
                    // Counts only this response's bytes; for a ranged response ContentLength is
                    // the remaining length, so with 400 of 1000 bytes on disk, 300 more read gives
                    // 300 of 600, which is 50 percent.
                    var nDownloaded = 0;
                    do
                    {
                        var fileSizeLong = request.GetResponse().ContentLength;
                        // An abort deletes the whole file, including bytes from earlier runs, and
                        // raises no completion callback.
                        if (_downloadAbort)
                        {
                            request.Abort();
                            writeStream.Close();
                            TryDelFile(_strFileName);
                            return;
                        }
                        // The loop ends when Read returns 0, after one last zero-byte write and a
                        // final progress call.
                        nReadSize = responseStream.Read(buffer, 0, FileBufferSize);
                        writeStream.Write(buffer, 0, nReadSize);
                        nDownloaded += nReadSize;
                        var percent = fileSizeLong == 0 ? 0 : (float)nDownloaded / fileSizeLong * 100;
                        if(OnDataProcess!=null)OnDataProcess(percent, nDownloaded, fileSizeLong);
                    } while (nReadSize > 0);
                }
                writeStream.Close();
                if (responseStream != null) responseStream.Close();
            }
            catch (Exception ex)
            {
                // On any exception, the partial file is deleted after failure is reported, so a
                // later start begins from zero.
                writeStream.Close();
                if (OnDataComplete != null) OnDataComplete(false, "下载失败", ex);
                TryDelFile(_strFileName);
                return;
            }
            if (OnDataComplete != null) OnDataComplete(true, "下载完成", null);
        }

        /// <summary>
        /// Deletion errors are swallowed, so callers never see a failure to remove the file.
        /// </summary>
        private void TryDelFile(string path)
        {
            if (!File.Exists(path))
            {
                return ;
            }
            try
            {
                File.Delete(path);
            }
            catch
            {
                // ignored
            }
        }

        public void StartDownload(string strFileName, string httpUrl)
        {
            _strFileName = strFileName;
            _httpUrl = httpUrl;
            _downloadAbort = false;
            // RunWorkerAsync throws if the worker is still busy, so a new download can start only
            // after the previous one has ended.
            _worker.RunWorkerAsync();
        }

        /// <summary>
        /// 下载数据
        /// </summary>
        public Action<float, long, long> OnDataProcess { get; set; }//float进度，long cur，long total

        /// <summary>
        /// 下载成功回调 bool 是否成功 string 结果消息 exception 异常
        /// </summary>
        public Action<bool, string,Exception> OnDataComplete { get; set; }
    }
}
