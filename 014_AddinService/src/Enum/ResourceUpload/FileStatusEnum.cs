/*
 * Lists per-file import outcomes numbered 0 to 14 without gaps or aliases.
 */
using System;

namespace AddinService.Enum.ResourceUpload
{
    public enum FileStatusEnum
    {
        /// <summary>
        /// Being 0, FileOk is what a zero-initialized status reads as, not an error.
        /// </summary>
        FileOk = 0,
        SizeError = 1,      //文件过大
        TypeError = 2,      //文件格式不符
        OccupyError = 3,    //文件不存在或被占用
        FileImported = 4,    //文件已经被导入
        ImportFailed = 5,     //导入失败
        NullFile = 6,          //空文件
        FileProtection=7,   //受保护的文件
        MediaNeedCoverttering = 8,	//音频视频文件等待转换
        MediaConvertering = 9,		//音频视频文件正在转换
        MediaConverterFailed = 10, //音频视频文件转换失败
        Complete = 11,
        FILE_STATUS_ERROR = 12,
        FILE_STATUS_INVALID = 13,
        UploadFailed = 14,
    }
}
