/*
 * Tests and extracts archives with SharpSevenZip, using ZipFilePassWord when it is set. CheckFile
 * runs the extractor's integrity check and turns any failure or exception into ZipFileType.Error.
 * ExtractFileSync calls CheckFile and then extracts entry by entry on the caller's thread.
 * ExtractFileAsync stores its arguments in fields and runs BgWorkOnDoWork on a BackgroundWorker,
 * which reports percentage progress and honours cancellation.
 */
using System;
using System.ComponentModel;
using System.IO;
using SharpSevenZip;
using AddinService.Enum.BusinessFramework;
using AddinService.Interface.BusinessFramework;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessFramework.BaseBusiness
{
    internal class ExtractService:IExtractService
    {
        /// <summary>
        /// A null or empty password opens archives without one. Each extractor in this class reads
        /// the password when it is created.
        /// </summary>
        public string ZipFilePassWord { get; set; }

        public ZipFileType CheckFile(string willExtractFile)
        {
            if (FileUtils.IsEmploy(willExtractFile))
            {
                Log.Write(Log.LogType.Error, ""+ willExtractFile + " is IsEmploy");
                return ZipFileType.Error;
            }
            if (willExtractFile == null) throw new ArgumentNullException("willExtractFile");
            using (var fs = File.OpenRead(willExtractFile))
            {
                try
                {
                    // Any exception while opening or checking the archive is caught and reported
                    // as Error rather than thrown.
                    SharpSevenZipExtractor extractorTest = string.IsNullOrEmpty(ZipFilePassWord) ? new SharpSevenZipExtractor(fs) : new SharpSevenZipExtractor(fs, ZipFilePassWord);
                    if (!extractorTest.Check())
                    {
                        Log.Write(Log.LogType.Error, "" + willExtractFile + "解压测试失败");
                        return ZipFileType.Error;
                    }
                    return ZipFileType.Normal;
                }
                catch(Exception)
                {
                    Log.Write(Log.LogType.Error, "" + willExtractFile + "解压测试失败");
                    return ZipFileType.Error;
                }
            }
        }

        public void ExtractFileSync(string willExtractFile, string extractDirectory)
        {
            if (FileUtils.IsEmploy(willExtractFile))
            {
                Log.Write(Log.LogType.Error, "" + willExtractFile + " is IsEmploy");
                return;
            }
            // Separators are normalized and a trailing backslash added because entry names are
            // appended by plain string concatenation. For example, C:/out becomes C:\out\.
            extractDirectory = extractDirectory.Replace("/", "\\");
            if (!extractDirectory.EndsWith("\\"))
            {
                extractDirectory += "\\";
            }
            var checkTypeResult=CheckFile(willExtractFile);
            if(ZipFileType.Error==checkTypeResult) return;
            using (var extractor = string.IsNullOrEmpty(ZipFilePassWord) ? new SharpSevenZipExtractor(File.OpenRead(willExtractFile)) : new SharpSevenZipExtractor(File.OpenRead(willExtractFile), ZipFilePassWord))
            {
                var fileCount = extractor.ArchiveFileData.Count;
                for (var i = 0; i < fileCount; i++)
                {
                    try
                    {
                        if (!extractor.ArchiveFileData[i].IsDirectory)
                        {
                            // File entries already on disk are skipped, so a rerun after an
                            // interrupted extraction carries on where it stopped. Directory
                            // entries are always extracted.
                            if(File.Exists(extractDirectory + extractor.ArchiveFileData[i].FileName))continue;
                        }
                        extractor.ExtractFiles(extractDirectory, extractor.ArchiveFileData[i].Index);
                    }
                    catch (Exception ex)
                    {
                        Log.Write(Log.LogType.Error, "文件解压失败-----------文件路径：", ex.ToString(),
                            "ExtraService.ExtractFileSync");
                        // The first failing entry is logged and rethrown, so the entries after it
                        // are not extracted.
                        throw;
                    }
                }
            }
        }

        private BackgroundWorker _bgWork;
        private string _willExtractFile;
        private string _extractDirectory;
        public void ExtractFileAsync(string willExtractFile, string extractDirectory, BackgroundWorker bgWork)
        {
            if (bgWork == null) throw new ArgumentNullException("bgWork");
            if (string.IsNullOrEmpty(willExtractFile)) throw new ArgumentNullException("willExtractFile");
            if (string.IsNullOrEmpty(extractDirectory)) throw new ArgumentNullException( "extractDirectory");
            if (FileUtils.IsEmploy(willExtractFile)) throw new ArgumentNullException("willExtractFile");
            // The arguments are kept in fields because the DoWork handler reads them on the worker
            // thread. A later call on the same instance overwrites them.
            _willExtractFile = willExtractFile;
            _extractDirectory = extractDirectory;
            _bgWork = bgWork;
            _bgWork.WorkerSupportsCancellation = true;
            _bgWork.WorkerReportsProgress = true;
            _bgWork.DoWork += BgWorkOnDoWork;
            _bgWork.RunWorkerAsync();
        }

        /// <summary>
        /// Unlike ExtractFileSync, this path runs no CheckFile test, does not skip existing files
        /// and uses the directory exactly as given.
        /// </summary>
        private void BgWorkOnDoWork(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            using (
                SharpSevenZipExtractor extractor = string.IsNullOrEmpty(ZipFilePassWord) ? new SharpSevenZipExtractor(File.OpenRead(_willExtractFile)) : new SharpSevenZipExtractor(File.OpenRead(_willExtractFile), ZipFilePassWord))
            {
                var count = 0;
                var fileCount = extractor.ArchiveFileData.Count;
                for (var i = 0; i < fileCount; i++)
                {
                    try
                    {
                        // Cancellation is checked before each entry. Setting Cancel marks the run
                        // as cancelled, and entries already written stay on disk.
                        if (_bgWork.CancellationPending)
                        {
                            doWorkEventArgs.Cancel = true;
                            return;
                        }
                        count++;
                        extractor.ExtractFiles(_extractDirectory, extractor.ArchiveFileData[i].Index);
                        // Integer percentage of entries done. For example, entry 3 of 8 gives
                        // 300/8 = 37, and the last entry gives 100.
                        var value = count * 100 / fileCount;
                        _bgWork.ReportProgress(value);
                    }
                    catch (Exception ex)
                    {
                        Log.Write(Log.LogType.Error, "文件解压失败-----------文件路径：", ex.ToString(), "ExtraService.BgWorkOnDoWork");
                        // Rethrowing from DoWork ends the run, and BackgroundWorker passes the
                        // exception to RunWorkerCompleted through its Error property.
                        throw;
                    }
                }
                // Sent once after all entries, as a value above 100 that listeners can tell apart
                // from the per-entry percentages. An empty archive skips the loop and sends only
                // this value.
                _bgWork.ReportProgress(int.MaxValue);
            }
        }
    }
}
