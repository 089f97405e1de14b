using AddinService.Interface.Context;
using RalmeNix.BusinessFramework.BaseBusiness;

namespace RalmeNix.BusinessFramework.RemoteHelps
{
    /// <summary>
    /// The context of the current run: the one the context manager holds as current (the start-up
    /// context until the prepare centre registers its own).
    /// </summary>
    internal static class CurrentContext
    {
        public static IContext Value
        {
            get { return ContextManager.Instance.GetCurrentContext; }
        }
    }
}
