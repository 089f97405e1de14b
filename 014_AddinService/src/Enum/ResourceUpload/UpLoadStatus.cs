using System;

namespace AddinService.Enum.ResourceUpload
{
    /// <summary>
    /// Upload state of one file. Invalid takes 1, which shifts every shared name up by one compared
    /// with FileStatusEnum, for example SizeError is 2 here and 1 there.
    /// </summary>
    public enum UpLoadStatus
    {
        FileOk = 0,
        Invalid = 1,
        SizeError = 2,       //文件过大
        TypeError = 3,         //文件格式不符
        OccupyError = 4,       //文件不存在或被占用
        Uploading = 5,         //上传中
        UploadWating = 6,      //上传等待中
        UploadCanceled = 7,      //取消上传
        UploadSucceed = 8,      //上传成功
        UploadFailed = 9,      //上传失败
        NullFile = 10,          //空文件
        FileProtection = 11,     //受保护的文件
        MediaNeedCoverttering = 12,	//音频视频文件等待转换
        MediaConvertering = 13,		//音频频视文件正在转换
        MediaConverterFailed = 14,	//音频频视文件转换失败
        MediaConverterCanceled = 15, //音频频视文件转换已取消
        CanPush = 16,
        Encryption = 17,
        FileCanNotRead = 18,
        FileError = 19,
        FileNameError = 20,
        FromFsFlag = 21,
        HadUpLoaded = 22,
        Init = FileOk,
        IsNullExcelFile = NullFile,
        MediaConvertOK = 25,
        NotDone = 26,
        NotEnabled = 27,
        NotStart = FileOk,
        NoUpLoad = 29,
        OptionError = 30,
        RepeatUpload = 31,
        Restricted = 32,
        StopFromUpload = 33,
        Three_Converting = 34,
        Three_Waiting = 35,
        UpLoadFailedResourceOccupied = 36,
        // The batch upload's "to convert" state, which the file model sets as MediaConvertering.
        Voice = MediaConvertering,
    }
}
