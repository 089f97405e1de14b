using System.Collections.Generic;
using RalmeNix.Core;
using Xunit;

namespace RalmeNix.Tests.Core
{
    public class MessangerTests
    {
        [Fact]
        public void ColleaguesHearTheirKeyUntilTheyUnregister()
        {
            var heard = new List<string>();
            var first = new object();
            var second = new object();
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.Register("Test.Msg.Plain", () => heard.Add("first"), first);
            messanger.Register<string>("Test.Msg.Plain", text => heard.Add("second:" + text), second);
            messanger.Register("Test.Msg.Other", () => heard.Add("other"), first);

            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues("Test.Msg.Plain", "x");
            messanger.UnRegister("Test.Msg.Plain", first);
            messanger.NotifyColleagues("Test.Msg.Plain");

            Assert.Equal(new[] { "first", "second:x", "second:" }, heard);
        }
    }
}
