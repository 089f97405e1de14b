using AddinService.Enum.Resource;
using MelroRex.LaunchUtils;

namespace AddinService.Model.Resource
{
    public static class HotFormatUnionKey
    {
        /// <summary>
        /// Joins the values with no separator, in the order hot type, id, format, uri, show type.
        /// Adjacent parts can therefore run together into equal keys for different inputs.
        /// </summary>
        public static string GetKey(HotType hotType, FormatType formatType, string contentId, string contentUri, ResourceShowType showType)
        {
            // Enum values are written by their declared names (several names share a number); a null
            // contentId or contentUri adds nothing.
            return string.Concat(new object[] { hotType.DeclaredName(), contentId, formatType.DeclaredName(), contentUri, showType.DeclaredName() });
        }
    }
}
