/*
 * Trims cache folders on a background thread so that each stays under a configured size. Run
 * starts one shared BackgroundWorker. Its handler reads FileBufferSet.xml into entries holding a
 * name, a size limit and a folder, then totals every file under each folder recursively. When a
 * folder is over its limit, the handler orders its files by last access time and deletes the
 * oldest until the total drops 100 MB below the limit. The worker is held in a static field, so
 * all instances and calls share it; Dispose detaches the handler and clears the field, and a later
 * Run creates a new worker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessFramework.BaseBusiness;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessCommon.CommonService
{
    class DataFileService : IDisposable
    {
        /// <summary>
        /// One configured folder: its lower-cased name, its limit in megabytes and its path
        /// relative to CURRENT_PATH.
        /// </summary>
        private struct FileBase
        {
            public string Name;
            public long MaxSize;
            public string FilePath;
        }

        private struct FileInfos
        {
            public string Path;
            public long Size;
            public DateTime LastAccessTime;
        }

        private const string ConfigFile = "\\Config\\FileBufferSet.xml";
        private static BackgroundWorker _bkWorker;

        /// <summary>
        /// Creates the worker on first use and starts it only when it is idle, so a call made while
        /// a scan is running is ignored rather than queued.
        /// </summary>
        internal static void Run()
        {
            if (_bkWorker == null)
            {
                _bkWorker = new BackgroundWorker();
                _bkWorker.DoWork += OnDoWork;
                _bkWorker.WorkerReportsProgress = false;
            }
            if (!_bkWorker.IsBusy)
            {
                _bkWorker.RunWorkerAsync();
            }
        }

        public void Dispose()
        {
            if (_bkWorker == null)
            {
                return;
            }
            _bkWorker.DoWork -= OnDoWork;
            _bkWorker = null;
        }

        /// <summary>
        /// Each folder is handled on its own; a folder that does not exist totals 0 and is skipped.
        /// </summary>
        private static void OnDoWork(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            Dictionary<string, FileBase> dic = new Dictionary<string, FileBase>();
            GetConfigSet(ref dic);
            foreach (var kvp in dic)
            {
                FileBase fileBase = kvp.Value;
                List<FileInfos> list = new List<FileInfos>();
                long curSize = GetFileAndSize(SystemConstValue.CURRENT_PATH + fileBase.FilePath, ref list);
                // The limit is given in megabytes; for example, MaxSize 500 gives 524,288,000
                // bytes.
                long maxsize = fileBase.MaxSize*1024*1024;
                if (curSize <= maxsize)
                {
                    continue;
                }
                SortList(ref list);
                DeleteFiles(curSize, maxsize, ref list);
            }
        }

        private static void GetConfigSet(ref Dictionary<string, FileBase> dic)
        {
            System.Data.DataSet dataset = new System.Data.DataSet();
            try
            {
                // A missing or invalid file is only logged; the DataSet then has no tables and the
                // method returns without adding entries.
                dataset.ReadXml(SystemConstValue.CURRENT_PATH + ConfigFile);
            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Warn, "读取配置错误:" + ex, "", "");
            }

            if (dataset.Tables.Count <= 0)
            {
                return;
            }
            System.Data.DataTable dt = dataset.Tables[0];
            foreach (var row in dt.Rows)
            {
                string name = string.Empty;
                FileBase fileBase = new FileBase();
                var dataRow = (row as System.Data.DataRow);
                if (dataRow != null)
                {
                    object[] os = dataRow.ItemArray.ToArray();
                    for (int i = 0; i < os.Length; i++)
                    {
                        // Columns are matched by name without regard to case, so their order in
                        // the XML does not matter, and unknown columns are ignored.
                        switch (dt.Columns[i].ColumnName.ToLower())
                        {
                            case "name":
                                name = os[i].ToString().ToLower();
                                fileBase.Name = os[i].ToString().ToLower();
                                break;
                            case "maxsize":
                                // long.Parse throws on a non-numeric value, and that exception
                                // leaves the DoWork handler.
                                fileBase.MaxSize = long.Parse(os[i].ToString());
                                break;
                            case "filepath":
                                fileBase.FilePath = os[i].ToString();
                                break;
                        }
                    }
                    // The lower-cased name is the key, so a repeated name, or two names that
                    // differ only in case, make Add throw.
                    dic.Add(name, fileBase);
                }
            }
        }


        ///<summary>
        ///获取文件，并生成文件结构
        ///</summary>
        ///<param name="dirPath">路径</param>
        ///<param name="files">数组的结构形式</param>
        private static long GetFileAndSize(string dirPath, ref List<FileInfos> files)
        {
            long fileSizeCount = 0;
            var dinfo = new System.IO.DirectoryInfo(dirPath);
            if (!dinfo.Exists)
            {
                return fileSizeCount;
            }
            foreach (var d in dinfo.GetFiles())
            {
                FileInfos fileinfo = new FileInfos()
                {
                    Path = d.FullName,
                    Size = d.Length,
                    LastAccessTime = d.LastAccessTime
                };
                files.Add(fileinfo);
                fileSizeCount += d.Length;
            }
            var stk = new Stack<System.IO.DirectoryInfo>();
            foreach (var d in dinfo.GetDirectories())
            {
                stk.Push(d);
            }
            LoopGetFile(ref fileSizeCount, ref stk, ref files);
            return fileSizeCount;
        }

        /// <summary>
        /// Walks the folder tree with an explicit stack instead of recursion. Each popped folder
        /// adds its files and pushes its subfolders, until the stack is empty.
        /// </summary>
        private static void LoopGetFile(ref long fileSizeCount, ref Stack<System.IO.DirectoryInfo> stk, ref List<FileInfos> files)
        {
            while (stk.Count > 0)
            {
                var directory = stk.Pop();
                foreach (var f in directory.GetFiles())
                {
                    FileInfos fileinfo = new FileInfos()
                    {
                        Path = f.FullName,
                        Size = f.Length,
                        LastAccessTime = f.LastAccessTime
                    };
                    files.Add(fileinfo);
                    fileSizeCount += f.Length;
                }
                foreach (var d in directory.GetDirectories())
                {
                    stk.Push(d);
                }
            }
        }

        ///<summary>
        /// 对文件数组按时间进行排序
        ///</summary>
        private static void SortList(ref List<FileInfos> fileList)
        {
            if (fileList.Count <= 0)
            {
                return;
            }
            for (var i = fileList.Count - 1; i >= 0; i--)
            {
                for (var j = i; j >= 0; j--)
                {
                    var a = fileList[i].LastAccessTime;
                    var b = fileList[j].LastAccessTime;
                    if (a > b)
                    {
                        var tem = fileList[i];
                        fileList[i] = fileList[j];
                        fileList[j] = tem;
                    }
                }
            }
        }

        ///<summary>
        ///删除文件
        ///</summary>
        ///<param name="curSize">当前存储总大小</param>
        ///<param name="maxSize">最大存储</param>
        ///<param name="fileList">文件列表</param>
        private static void DeleteFiles(long curSize, long maxSize, ref List<FileInfos> fileList)
        {
            if (fileList.Count <= 0)
            {
                return;
            }
            // Deleting stops 100 MB below the limit rather than at it. For example, a 500 MB limit
            // gives a target of 400 MB (419,430,400 bytes). With a limit under 100 MB the target
            // is negative, so every file is visited.
            long dataSize = maxSize - (1024 * 1024 * 100);
            // Walks from the end of the list, where SortList puts the oldest files.
            for (int i = fileList.Count - 1; i >= 0; i--)
            {
                FileInfos file = fileList[i];
                System.IO.FileInfo delfile = new System.IO.FileInfo(file.Path);

                // Files for which IsEmploy returns true, and files whose extension is db, are left
                // in place.
                if (!MelroRex.LaunchUtils.FileUtils.IsEmploy(file.Path)
                    && MelroRex.LaunchUtils.FileUtils.GetFileExtNonePoint(file.Path) != "db"
                    )
                {
                    try
                    {
                        delfile.Delete();
                    }
                    catch (Exception ex)
                    {
                        Log.Write(Log.LogType.Error, ex, "", "");
                    }
                }
                // The size is subtracted whether or not the file was deleted, so skipped or failed
                // files still count toward reaching the target.
                curSize -= file.Size;
                fileList.RemoveAt(i);
                if (curSize < dataSize)
                {
                    break;
                }
            }
        }
    }
}
