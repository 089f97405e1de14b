using AddinService.Enum;
using AddinService.Utils;
using Xunit;

namespace RalmeNix.Tests.AddinService
{
    public class ConditionUtilsTests
    {
        [Fact]
        public void CaptureSceneComesAndGoesWithoutTouchingTheOtherConditions()
        {
            // The teacher's screen capture (011) adds CaptureScene on start and removes it on end,
            // possibly twice, while the pen is in use.
            var condition = ConditionUtils.Add(TeachCondition.PaintOrEraser, TeachCondition.CaptureScene);
            Assert.True(condition.HasFlag(TeachCondition.CaptureScene));

            condition = ConditionUtils.Remove(condition, TeachCondition.CaptureScene);
            Assert.Equal(TeachCondition.PaintOrEraser, condition);

            condition = ConditionUtils.Remove(condition, TeachCondition.CaptureScene);
            Assert.Equal(TeachCondition.PaintOrEraser, condition);
        }
    }
}
