namespace RalmeNix.JsonModel.Interface
{
    /// <summary>
    /// Marks a request sent to the portal. BusinessCore finds every non-abstract type that
    /// implements it (by this name) and reads its [Portal] attribute for the portal name and module.
    /// </summary>
    public interface IReqBase
    {
    }
}
