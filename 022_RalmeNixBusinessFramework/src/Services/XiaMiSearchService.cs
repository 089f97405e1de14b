namespace RalmeNix.BusinessFramework.Services
{
    /// <summary>
    /// 虾米音乐搜索: the music search that 019 asks for by SearchEngineEnum.XiaMi, which runs as
    /// the Baidu music search.
    /// </summary>
    internal class XiaMiSearchService : BaiduSearchService
    {
    }
}
