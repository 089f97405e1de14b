/*
 * Lets a caller check whether cancelling is possible before asking for it.
 */
namespace AddinService.Interface.ResourceFlow.Base
{
    public interface ICancelable
    {
        bool IsCanCancel();
        void DoCancel();
    }
}
