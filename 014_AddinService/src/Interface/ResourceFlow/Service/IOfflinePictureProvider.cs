/*
 * Runs synchronously on an untyped resource and returns its result as a string.
 */
namespace AddinService.Interface.ResourceFlow.Service
{
    /// <summary>
    /// 获取离线资源预览图片
    /// </summary>
    public interface IOfflinePictureProvider
    {
        string RunSync(object resource);
    }
}
