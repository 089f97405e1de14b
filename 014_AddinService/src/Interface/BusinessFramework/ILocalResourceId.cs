namespace AddinService.Interface.BusinessFramework  {
    /// <summary>
    /// 本地资源ID对象...
    /// 主要方法（1）获得一个新的本地资源ID（2）获得本地资源ID的编码（3）判断某个资源ID是否是本地存储的情况
    /// </summary>
    public interface ILocalResourceId    {
        /// <summary>
        /// 获得本地新的资源ID
        /// </summary>
        /// <returns></returns>
        string GetNewLocalResourceId();

        /// <summary>
        /// 获得本地资源ID编码
        /// </summary>
        /// <param name="id">本地资源ID</param>
        /// <returns></returns>
        string GetNewLocalResourceCode(string id);

        /// <summary>
        /// 判断ID是否是本地的资源ID存储
        /// </summary>
        /// <param name="id">资源ID</param>
        /// <returns></returns>
        bool IsLocalResource(string id);
    }
}
