using System.Text;
using System.Web;

namespace MelroRex.LaunchUtils
{
    /// <summary>URL encoding in a given text encoding.</summary>
    public static class HttpUtils
    {
        public static string UrlEncode(string text, Encoding encoding)
        {
            return HttpUtility.UrlEncode(text, encoding);
        }

        public static string UrlDecode(string text, Encoding encoding)
        {
            return HttpUtility.UrlDecode(text, encoding);
        }
    }
}
