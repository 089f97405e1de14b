/*
 * Hands out the hyperlink resource object for online resources.
 */
namespace AddinService.Interface.ResourceOnline
{
    public interface IResourceOnlineService
    {
        IHyperlinkResource GetHyperlinkResource();
    }
}
