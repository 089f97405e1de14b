using System.Windows;

namespace Core
{
    /// <summary>
    /// The installer's texts: the theme strings of Theme/zh_CN.xaml, which the Setup and Uninstall
    /// applications merge into their resources.
    /// </summary>
    public static class LocalizationService
    {
        public static object GetThemeRes(string key)
        {
            return Application.Current.FindResource(key);
        }
    }
}
