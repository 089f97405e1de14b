/*
 * Builds a resource path from the assembly name and the language type, loads it as a
 * ResourceDictionary and merges it into the application's resources. Exceptions are logged rather
 * than thrown.
 */
using System;
using System.Windows;
using AddinService.Enum;
using MelroRex.LaunchUtils;

namespace AddinService.Utils
{
    public class LanguageUtils
    {
        const string LanguageResourcePrefix = ";component/Language/";
       
        public static void LoadLanguage(string assemblyName, LanguageType languageType)
        {
            //语言的文件的资源的path
            string resxPath = "";
            try
            {

                // For assembly "Foo" and a LanguageType member X, this gives
                // "/Foo;component/Language/X.xaml". The enum's name becomes the file name.
                resxPath = "/" + assemblyName + LanguageResourcePrefix + languageType + ".xaml";

                ResourceDictionary langRd = new ResourceDictionary();
                langRd.Source = new Uri(resxPath, UriKind.RelativeOrAbsolute);
                Application.Current.Resources.MergedDictionaries.Add(langRd);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, "resxPath = " + resxPath, ex.StackTrace);
            }
        }
    }
}
