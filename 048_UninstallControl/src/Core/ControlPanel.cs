namespace Core
{
    /// <summary>
    /// The panels of the setup and uninstall windows; a panel view model asks its window for the
    /// next one through PanelChangeHandler.
    /// </summary>
    public enum ControlPanel
    {
        Setup,
        Installation,
        InstallEnd,
        UnInstallIndex,
        UnInstallProcess,
        UnInstallEnd
    }
}
