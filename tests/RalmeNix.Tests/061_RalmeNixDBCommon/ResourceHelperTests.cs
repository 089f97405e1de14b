using RalmeNix.DBCommon.Resource;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using Xunit;

namespace RalmeNix.Tests.DBCommon
{
    public class ResourceHelperTests
    {
        [Fact]
        public void OtherFilterLeavesOutGameExercises()
        {
            var other = ResourceHelper.GetResourceTypeInSql(ResourceType.Other);

            Assert.Contains("'40014'", other);
            Assert.DoesNotContain("'110001'", other);
            Assert.Contains("'110001'", ResourceHelper.GetResourceTypeInSql(ResourceType.GameExercises));
        }
    }
}
