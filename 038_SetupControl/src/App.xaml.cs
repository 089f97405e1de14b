namespace Setup
{
    /// <summary>
    /// Setup.exe: shows the setup window with the installer's theme strings.
    /// </summary>
    public partial class App
    {
    }
}
