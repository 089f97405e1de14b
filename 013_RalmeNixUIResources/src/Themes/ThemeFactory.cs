using System;
using System.Windows;
using MelroRex.LaunchUtils;

namespace RalmeNix.UIResources.Themes
{
    /// <summary>
    /// Puts the skin (colours, icons and shared styles) into the application's resources and keeps
    /// the key of the skin in use. The built-in skin is "SkinDefault"; a skin name this library
    /// has no dictionary for (a user's theme from the server, the login screen's "SkyBlue", the
    /// settings' "Blue") shows the built-in skin.
    /// </summary>
    public static class ThemeFactory
    {
        public const string DefaultSkinKey = "SkinDefault";

        private const string ThemeFolder = "/RalmeNix.UIResources;component/Themes/";

        private static readonly string[] SkinKeys = { DefaultSkinKey };

        private static string _currSkinKey = DefaultSkinKey;

        private static ResourceDictionary _skinDictionary;

        private static ResourceDictionary _teachDictionary;

        public static string GetCurrSkinKey()
        {
            return _currSkinKey;
        }

        public static void SetCurrSkinKey(string skinKey)
        {
            if (!string.IsNullOrEmpty(skinKey))
            {
                _currSkinKey = skinKey;
            }
        }

        /// <summary>
        /// Shows the skin of the user's theme and makes it the current skin.
        /// </summary>
        public static void LoadApplicationUIResource(string themeId)
        {
            SetLocalColor(themeId);
            SetCurrSkinKey(SkinKeyOf(themeId));
        }

        /// <summary>
        /// Replaces the skin dictionary in the application's resources with the one of skinKey.
        /// </summary>
        public static void SetLocalColor(string skinKey)
        {
            var skin = new ResourceDictionary
            {
                Source = new Uri(ThemeFolder + "Skins/" + SkinKeyOf(skinKey) + ".xaml", UriKind.Relative)
            };
            var dictionaries = Application.Current.Resources.MergedDictionaries;
            if (_skinDictionary != null)
            {
                dictionaries.Remove(_skinDictionary);
            }
            dictionaries.Add(skin);
            _skinDictionary = skin;
        }

        /// <summary>
        /// Adds the teaching screens' dictionary to the application's resources once; a failure is
        /// logged and teaching goes on with the resources already there.
        /// </summary>
        public static void TryLoadTeachDictionaries()
        {
            if (_teachDictionary != null)
            {
                return;
            }
            try
            {
                var teach = new ResourceDictionary { Source = new Uri(ThemeFolder + "Teach.xaml", UriKind.Relative) };
                Application.Current.Resources.MergedDictionaries.Add(teach);
                _teachDictionary = teach;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex);
            }
        }

        private static string SkinKeyOf(string themeId)
        {
            return Array.IndexOf(SkinKeys, themeId) >= 0 ? themeId : DefaultSkinKey;
        }
    }
}
