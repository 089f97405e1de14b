/*
 * States of converting PPT to images; Default is zero, the unset value.
 */
namespace AddinService.Enum.Business
{
    /// <summary>
    /// PPT转换成图片的状态
    /// </summary>
    public enum enumConvertPptImage
    {
        Default = 0,
        Success = 1,
        Exception = 2,
        Failed = 3,
    }
}
