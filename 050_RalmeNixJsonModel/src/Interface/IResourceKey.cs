namespace RalmeNix.JsonModel.Interface
{
    /// <summary>
    /// Minimal identity of a cached resource; IResourceCache extends it, so changes here reach
    /// every cache record.
    /// </summary>
    public interface IResourceKey
    {
        /// <summary>
        /// 资源编号
        /// </summary>
        string resourcesId { get; set; }

        /// <summary>
        /// 子资源类型
        /// </summary>

        string subContentType { get; set; }
        /// <summary>
        ///  存储编码
        /// </summary>
        string clientCode { get; set; }
        /// <summary>
        /// 资源名称
        /// </summary>
        string resourcesName { get; set; }
        /// <summary>
        /// 扩展名
        /// </summary>
        string format { get; set; }
    }
}
