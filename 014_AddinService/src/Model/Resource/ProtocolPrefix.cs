/*
 * Holds the address prefixes that mark streamed and downloadable resources.
 */
namespace AddinService.Model.Resource
{
    public class ProtocolPrefix
    {
        public const string StreamPrefix = "rtmp://";
        public static readonly string[] DownloadPrefix = new[] { "http://", "https://" };
    }
}
