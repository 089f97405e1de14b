/*
 * A contract for paging a presentation forward or back, named by string.
 */
namespace AddinService.Interface.TeachPPT
{
    public interface ITeachPowerPointService
    {
        void NextPage(string pptName);

        void PrevPage(string pptName);
    }
}
