namespace RalmeNix.Courseware.Controls.View
{
    /// <summary>
    /// 获取信息的匿名方法
    /// </summary>
    /// <typeparam name="T">返回值类型</typeparam>
    /// <returns></returns>
    public delegate T Read<T>();
}
