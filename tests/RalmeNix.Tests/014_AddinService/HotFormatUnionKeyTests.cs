using AddinService.Enum.Resource;
using AddinService.Model.Resource;
using Xunit;

namespace RalmeNix.Tests.AddinService
{
    public class HotFormatUnionKeyTests
    {
        [Fact]
        public void AnEmptyLayerKeyIsTheOneTheTeachingWindowsLayersTellApart()
        {
            // 011 LayerManager gives a layer with no hot type, format or id its own key when the key is
            // "NoneNoneEdit"; the show type 0 has several names, and the key writes the declared one.
            var key = HotFormatUnionKey.GetKey(HotType.None, FormatType.None, "", "", ResourceShowType.Edit);

            Assert.Equal("NoneNoneEdit", key);
        }
    }
}
