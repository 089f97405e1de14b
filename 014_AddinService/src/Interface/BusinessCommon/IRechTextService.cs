namespace AddinService.Interface.BusinessCommon
{
    using AddinService.Model.BusinessFramework;

    /// <summary>
    /// 富文本服务
    /// </summary>
    public interface IRechTextService
    {
        /// <summary>
        /// 获取图片
        /// </summary>
        /// <param name="content">富文本</param>
        /// <param name="imageIsInPixel">图片的大小是否是像素类型，如果不是，就按磅进行解析</param>
        /// <returns>图片信息列表</returns>
        System.Collections.Generic.List<ImageModel> GetImages(string content, bool imageIsInPixel = true);
        /// <summary>
        /// 溢出html-style为MHT的值
        /// 替换引用的图片等
        /// </summary>
        /// <param name="content">原始内容</param>
        /// <param name="apacheUrl">属性</param>
        /// <returns>替换处的值</returns>
        string ReplaceRelativeImageFromHtml(string content, string apacheUrl);
    }
}
