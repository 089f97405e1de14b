/*
 * Holds one untyped extra value attached to a resource.
 */
namespace AddinService.Model.Resource
{
    public class ResourceAddInfo
    {
        public object Reserve { get; set; }
    }
}
