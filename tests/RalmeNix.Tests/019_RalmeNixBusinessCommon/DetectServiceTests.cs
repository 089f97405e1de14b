using System;
using System.Threading;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon;
using Xunit;

namespace RalmeNix.Tests.BusinessCommon
{
    /// <summary>The start-up check of the machine (DetectService), as the prepare centre's main window (051) runs it.</summary>
    public class DetectServiceTests
    {
        [Fact]
        public void ADetectionThatFailsHandsOverNoResults()
        {
            // The device info is read through WMI, which Mono does not have: the run throws before
            // any check is made.
            Assert.ThrowsAny<Exception>(() => ManagementUtils.GetManageInfo("Win32_Processor", "ProcessorId", false));
            var detect = BusinessFactory.GetInstance().GetdDetectService();
            var done = new ManualResetEvent(false);
            int[] results = { };

            detect.StartDetect(r => { results = r; done.Set(); });

            Assert.True(done.WaitOne(30000));
            // Not five failed checks: the main window counts only a result it is given.
            Assert.Null(results);
        }
    }
}
