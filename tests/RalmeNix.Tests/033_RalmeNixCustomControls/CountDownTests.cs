using RalmeNix.CustomControls.CountDown;
using Xunit;

namespace RalmeNix.Tests.CustomControls
{
    public class CountDownTests
    {
        [Fact]
        public void EachTickShowsTheRestSplitIntoTwoDigitUnitsAndTheLastOneEndsTheCount()
        {
            // CountDownControl (a published paper's remaining time, 037) folds day, hour, minute
            // and second into seconds, hooks the count onto its CountDown event and shows the four
            // parts after every tick; a tick at zero stops the timer and fires OnTimeOut.
            var count = new ProcessCount((24 + 2) * 3600 + 3 * 60 + 5);
            CountDownHandler tick = count.ProcessCountDown;

            Assert.True(tick());
            Assert.Equal(new[] { "01", "02", "03", "04" },
                new[] { count.GetDay(), count.GetHour(), count.GetMinute(), count.GetSecond() });

            count.TotalSecond = 1;
            Assert.True(tick());
            Assert.Equal(new[] { "00", "00", "00", "00" },
                new[] { count.GetDay(), count.GetHour(), count.GetMinute(), count.GetSecond() });
            Assert.False(tick());
            Assert.Equal(0, count.TotalSecond);
        }
    }
}
