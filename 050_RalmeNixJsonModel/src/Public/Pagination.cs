namespace RalmeNix.JsonModel.Public
{
    /// <summary>
    /// Both values are strings on the wire, so callers format numbers, for example pageNo "1" with
    /// numPerPage "20".
    /// </summary>
    public class Pagination
    {
        /// <summary>
        /// 设置页数
        /// </summary>
        /// <value>The page no.</value>
        public string pageNo { get; set; }

        /// <summary>
        /// 一页显示数量
        /// </summary>
        /// <value>The num per page.</value>
        public string numPerPage { get; set; }
    }
}
