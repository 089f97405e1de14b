using System;
using System.Reflection;
using RalmeNix.Bootstrap.Manager;
using Xunit;

namespace RalmeNix.Tests.Bootstrap
{
    /// <summary>
    /// The portal's start argument t10001000… read by ProgramManager's own parser (private; its
    /// caller AutoRunMode names WPF's MessageBox, so the parser is reached by reflection).
    /// </summary>
    public class AutoLoginArgumentTests
    {
        private static string[] Parse(string arg)
        {
            var values = new object[9];
            values[0] = arg;
            typeof(ProgramManager).GetMethod("GetAutoLoginParams", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, values);
            return Array.ConvertAll(values, v => (string)v);
        }

        [Fact]
        public void EveryFieldIsReadAndTheTrailingSlashesTheBrowserAddsAreDropped()
        {
            var v = Parse("t10001000://?flag=1&usercode=t01&userpass=pw/&userId=u1&orgId=o1&logId=l1/&portalUrl=http://127.0.0.1:8080/&lang=en_US/");
            Assert.Equal(new[] { "1", "t01", "pw", "u1", "o1", "l1", "http://127.0.0.1:8080", "en_US" },
                new[] { v[1], v[2], v[3], v[4], v[5], v[6], v[7], v[8] });
        }

        [Fact]
        public void AnArgumentWithoutUserpassFailsSoNoAutoLoginIsSet()
        {
            var e = Assert.Throws<TargetInvocationException>(() => Parse("t10001000://?flag=1&usercode=t01&userId=u1&orgId=o1&logId=l1&portalUrl=http://127.0.0.1:8080&lang=zh_CN"));
            Assert.IsType<NullReferenceException>(e.InnerException);
        }
    }
}
