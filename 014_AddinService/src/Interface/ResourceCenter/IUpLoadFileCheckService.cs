using AddinService.Enum.ResourceUpload;
using System.Collections.Generic;

namespace AddinService.Interface.ResourceCenter
{
    /// <summary>
    /// Validates local files before upload and maps file extensions to content and media type
    /// codes.
    /// </summary>
    public interface IUpLoadFileCheckService
    {
        /// <summary>
        /// 获取系统目前支持的上传文件格式
        /// </summary>
        List<string> GetSystemSupportFileTypes();

        /// <summary>
        /// 检查文件上传状态
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="newPath">文件的新路径</param>
        /// <param name="isWorks">是否是作品库上传文件格式检查，默认为专属库上传</param>
        /// <returns>枚举</returns>
        UpLoadStatus CheckFileUpLoadStatus(string filePath,out string newPath,bool isWorks=false);

        /// <summary>
        /// 检查内容的类型
        /// </summary>
        /// <param name="fileformat">文件的后缀</param>
        /// <param name="contentType">contenttype</param>
        /// <param name="mediaformat">format 1:img 2audio 3:video</param>
        /// <param name="subContentType">subContentType 视频（1模拟视频2专业录像）</param>
        /// <param name="subMediaFormat">subMediaFormat 音频（1广播2语音注释）</param>
        void CheckContentType(string fileformat, out string contentType, out string mediaformat ,out string subContentType, out string subMediaFormat);

        /// <summary>
        /// 检测created在上传之前进行验证，确定文件类型的合法性
        /// </summary>
        /// <param name="ext">文件后缀</param>
        bool CheckFileRealType(string ext);

       
    }
}
