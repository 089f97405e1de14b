/*
 * Describes a theme node through string properties only, so IsLeaf and Downloadstatus are text,
 * not bool values.
 */
namespace RalmeNix.JsonModel.ResourceOperate
{
    public interface ITheme
    {
        string Id { get; set; }
        string Name { get; set; }
        string IsLeaf { get; set; }
        /// <summary>
        /// 分享级别
        /// </summary>
        string ShareRange { get; set; }
        string ParentId { get; set; }

        string Downloadstatus { get; set; }

    }
}
