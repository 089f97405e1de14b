namespace RalmeNix.DBCommon.Resource
{
    /// <summary>
    /// 查找资源
    /// </summary>
    /// <param name="localResourceId"></param>
    /// <param name="resourceId"></param>
    /// <returns></returns>
    public delegate bool FindResourceHandle(string localResourceId, out  string resourceId);
}
