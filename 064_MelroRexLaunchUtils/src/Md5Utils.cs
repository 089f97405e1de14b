namespace MelroRex.LaunchUtils
{
    /// <summary>MD5 digests of texts, as 32 lower-case hex digits.</summary>
    public static class Md5Utils
    {
        /// <summary>The digest of a remote address, used as the name of its local copy.</summary>
        public static string GetMd5ValueByRemoteUrl(string url)
        {
            return StringUtils.ToMD5(url);
        }

        public static string UserMd5(string text)
        {
            return StringUtils.ToMD5(text);
        }
    }
}
