namespace RalmeNix.JsonModel.WebSearch
{
    /// <summary>
    /// Callers reach these as SearchApiDictionary.X with a using of RalmeNix.JsonModel.WebSearch.
    /// </summary>
    public static partial class SearchApiDictionary
    {
    /// <summary>
    /// 需要请求的网络搜索源，目前支持的搜索源为必应、谷歌
    /// </summary>
    public enum SearchApi
    {
        /// <summary>
        /// Explicit values, not EnumDescription codes; changing them changes the integer sent for
        /// each source.
        /// </summary>
        Bing = 1,//微软必应
        Google = 2,//谷歌
        zhiTree = 3
    }
}
}
