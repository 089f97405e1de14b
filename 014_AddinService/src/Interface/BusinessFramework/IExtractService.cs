using AddinService.Enum.BusinessFramework;

namespace AddinService.Interface.BusinessFramework
{
    /// <summary>
    /// Unzips packages; set the password before extracting protected files.
    /// </summary>
    public interface IExtractService
    {
        /// <summary>
        /// 设置或者获取解压时ZIP文件密码。一次
        /// </summary>
        string ZipFilePassWord { get; set; }

        /// <summary>
        /// 检查需要解压出来的文件属于什么类型
        /// </summary>
        /// <param name="willExtractFile"></param>
        /// <returns></returns>
        ZipFileType CheckFile(string willExtractFile);

        /// <summary>
        /// 同步解压
        /// </summary>
        /// <param name="willExtractFile"></param>
        /// <param name="extractDirectory"></param> 
        void ExtractFileSync(string willExtractFile, string extractDirectory);

        /// <summary>
        /// Runs on the given BackgroundWorker, which can report progress and be cancelled.
        /// </summary>
        void ExtractFileAsync(string willExtractFile, string extractDirectory, System.ComponentModel.BackgroundWorker bgWork);
    }
}
