namespace AddinService.Interface.BusinessCommon
{
    using AddinService.Model.BusinessFramework;
    using System.Collections.Generic;

    /// <summary>
    /// 图片服务
    /// </summary>
    public interface IImageService
    {
        /// <summary>
        /// 图片大小转换
        /// </summary>
        /// <param name="content">内部html源码</param>
        /// <returns>大小调整后html源码</returns>
        string ImageSizeConvert(string content);


        /// <summary>
        /// 保存图片到文件
        /// 
        /// 该函数目前是，为了备课端创建预习资源、微课，批注富文本编译器中的图片等使用
        /// </summary>
        /// <param name="content">富文本编译器中的内容</param>
        /// <returns>替换后的富文本编译器中的内容</returns>
        string SaveImageList(string content);

        /// <summary>
        /// 保存图片信息
        /// </summary>
        /// <param name="list">图片信息列表</param>
        /// <returns>图片信息列表</returns>
        List<ImageModel> SaveImage(List<ImageModel> list);

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="localFilename">本地全路径文件名</param>
        /// <param name="targetFilename">目标文件名（不含路径）</param>
        /// <returns>上传结果是否成功，如果成功返回true，反之返回false</returns>
        bool UploadFile(string localFilename, out string targetFilename);

         /// <summary>
        /// 替换图片的SRC
        /// </summary>
        /// <param name="content">内容</param>
        /// <param name="isEcpDlsUrl">elink协议是否是ecp协议</param>
        /// <returns>替换后的内容</returns>
        string ReplaceImageSrc(string content, bool isEcpDlsUrl = false);

        /// <summary>
        /// 图片路径转换
        /// </summary>
        /// <param name="filePath">文件的路径</param>
        /// <returns>转换的路径</returns>
        string ImageSrcConvert(string filePath);
    }
}
