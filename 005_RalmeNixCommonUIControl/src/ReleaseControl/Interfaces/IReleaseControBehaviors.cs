namespace RalmeNix.CommonUIControl.ReleaseControl.Interfaces
{
    /// <summary>
    /// 发布控件行为集
    /// （把发布的一些附属行为进行捕获）
    /// </summary>
    public interface IReleaseControBehaviors
    {
        /// <summary>
        /// 班级信息行为
        /// </summary>
        IGetClassInfoBehavior GetClassInfoBehavior { get; set; }
    }
}
