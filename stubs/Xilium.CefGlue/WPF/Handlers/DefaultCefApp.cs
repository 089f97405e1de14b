// Stand-in for the CefGlue renderer's WPF handlers (Xilium.CefGlue.WPF.Handlers): the application
// object the program hands to CefRuntime.ExecuteProcess and Initialize.
namespace Xilium.CefGlue.WPF.Handlers
{
    public class DefaultCefApp : CefApp
    {
    }
}
