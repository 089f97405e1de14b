/*
 * Zip file states; Normal is zero, so an unset value reads Normal.
 */
namespace AddinService.Enum.BusinessFramework
{
    /// <summary>
    /// ZIP文件的类型
    /// </summary>
    public enum ZipFileType
    {
        Normal = 0,
        Encryption = 1,
        Error = 2
    }
}
