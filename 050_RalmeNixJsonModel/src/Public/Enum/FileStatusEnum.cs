/*
 * Lists import and upload check results that carry no codes. The values are implicit from FileOk
 * at 0, so a zero field reads as FileOk.
 */
using System;

namespace RalmeNix.JsonModel.Public.Enum
{
    /// <summary>
    /// 导入资源状态
    /// </summary>
    public enum FileStatusEnum
    {
        // 文件可正常上传
        FileOk,
        // 文件大小超出限制
        SizeError,
        // 格式错误
        TypeError,
        // 文件重复
        RepeatError,
        // 文件被占用
        OccupyError,
        // 文件已经导入
        FileImported,
        // 导入失败
        ImportFailed,
        // 选择空文件
        NullFile,
        CanNotRead,
        Default,
        Duration,
        FilePassWord,
        IsProtection,
        MediaConvert,
        MediaIntegrityCheckFailed,
        NotRight,
        Unchecked,
        /// <summary>
        /// UploadFailed is set to 18, which leaves 17 unused. UploadFail aliases it, UploadSuccess
        /// aliases FileImported (5), and waiting is 20, which leaves 19 unused.
        /// </summary>
        UploadFailed = 18,
        UploadFail = UploadFailed,
        UploadSuccess = FileImported,
        waiting = 20
    }
}
