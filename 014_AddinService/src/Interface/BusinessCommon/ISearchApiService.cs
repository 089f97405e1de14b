namespace AddinService.Interface.BusinessCommon
{
    using RalmeNix.JsonModel.WebSearch;
    using RalmeNix.UIResources.Enums;
    using System;

    /// <summary>
    /// 资源平台搜索服务
    /// </summary>
    public interface ISearchApiService
    {
        #region 属性
        /// <summary>
        /// 进度回调
        /// </summary>
        Action<float, long, long> OnDataProcess { get; set; }

        /// <summary>
        /// 搜索类型
        /// </summary>
        RalmeNix.JsonModel.WebSearch.SearchApiDictionary.SearchApi SearchType { get; set; }
        #endregion

        #region 方法
        /// <summary>
        /// 通过TwType获取对应的资源类型
        /// </summary>
        /// <param name="twType">服务器返回的资源类型</param>
        /// <returns>对应的资源类型</returns>
        IconTypes GetIconTypesByTwType(string twType);

        /// <summary>
        /// 尝试获取文件扩展名
        /// </summary>
        /// <param name="obj">搜索对象</param>
        /// <returns>扩展名</returns>
        string TryGetFileExtern(SearchApiResp obj);

        /// <summary>
        /// 清理缓存
        /// </summary>
        /// <param name="clearImgBuf">是否清理图片缓存</param>
        void ClearBufData(bool clearImgBuf = true);

        /// <summary>
        /// 获取虾米音乐列表
        /// </summary>
        /// <param name="req"> 请求对象</param>
        /// <param name="isReQueryData">是否重新搜索</param>
        /// <param name="callback">回调方法</param>
        void GetXiamiMusicList(SearchApiReq req, bool isReQueryData, Action<bool, SearchApiListResp, Exception> callback);

        /// <summary>
        /// 多源搜索
        /// </summary>
        /// <param name="req"> 请求对象</param>
        /// <param name="callback"> 回调方法</param>
        void GetMultiSearchList(SearchApiReq req, Action<bool, SearchApiListResp, Exception> callback);

        /// <summary>
        /// 设置缓存区数据属性
        /// </summary>
        /// <param name="obj">搜索对象</param>
        /// <param name="bImgList">是否是图片格式</param>
        void SetBufDataProp(SearchApiResp obj, bool bImgList = true);

        /// <summary>
        /// 下载外网库文件
        /// </summary>
        /// <param name="webUrl">web地址</param>
        /// <param name="localurl">本地资源存储地址</param>
        /// <param name="callback">回调方法</param>
        void DownWebFile(string webUrl, string localurl, Action<bool, string, Exception> callback);

        /// <summary>
        /// 停止下载
        /// </summary>
        void StopHttpDnFile();
        #endregion

    }
}
