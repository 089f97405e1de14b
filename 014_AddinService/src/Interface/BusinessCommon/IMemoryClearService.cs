/*
 * Declares one call, ClearMemory, that takes nothing and returns nothing.
 */
namespace AddinService.Interface.BusinessCommon
{
    /// <summary>
    /// 内存清理服务
    /// </summary>
    public interface IMemoryClearService
    {
        void ClearMemory();
    }
}
