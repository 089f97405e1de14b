using System;
using System.Text;

namespace RalmeNix.LaunchMVVM.ViewModel
{
    /// <summary>
    /// Random verification codes of letters and digits, leaving out those easy to confuse (0/O, 1/I/l).
    /// </summary>
    public static class VirifyCodeGeneration
    {
        private const string Chars = "23456789ABCDEFGHJKLMNPQRSTUVWXYZabcdefghjkmnpqrstuvwxyz";
        private static readonly Random Random = new Random();

        public static string CreateRandomCode(int length)
        {
            var code = new StringBuilder(length);
            lock (Random)
            {
                for (int i = 0; i < length; i++) code.Append(Chars[Random.Next(Chars.Length)]);
            }
            return code.ToString();
        }
    }
}
