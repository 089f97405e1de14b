/*
 * Numbered home page states, from having no book to having taught.
 */
namespace RalmeNix.PrepareCenter.Enums
{
    public enum HomePageState
    {
        NoBook=0,
        NoPrepare=1,
        NoPrepareThisYear=2,
        PreparedThisYear=3,
        Teached=4
    }
}
