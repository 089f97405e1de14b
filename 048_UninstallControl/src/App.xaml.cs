namespace Uninstall
{
    /// <summary>
    /// Uninstall.exe: shows the uninstall window with the installer's theme strings.
    /// </summary>
    public partial class App
    {
    }
}
