// Callers import this library by its assembly name (using RalmeNix.BusinessLaunchCommon;) while its
// code, the factory included, lives in namespace RalmeNix.BusinessCommon. This type is what makes that
// namespace exist; the factory stays single, so files importing both namespaces are not ambiguous.
namespace RalmeNix.BusinessLaunchCommon
{
    /// <summary>The launcher's business library, RalmeNix.BusinessLaunchCommon.dll.</summary>
    public static class BusinessLaunchCommonAssembly
    {
    }
}
