/*
 * One call asking the implementer to minimize itself; no state comes back.
 */
namespace AddinService.Interface.Resource.Other
{
    public interface IMinimize
    {
        void Minimize();
    }
}
