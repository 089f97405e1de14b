/*
 * Provides localized UI strings to this add-in through one shared StringKey object. Each StringKey
 * property looks up the WPF resource whose key matches the property's name and returns it as text.
 * Because the lookup goes through FrameworkElement.TryFindResource, the strings come from
 * whichever resource dictionaries are loaded when a property is read, such as the language
 * resources AddIn loads at start. LanguageKeys creates the object on first use and then hands back
 * that same instance.
 */
using System.ComponentModel;
using System.Windows;

namespace RalmeNix.TeachPlanIn.Language
{
    /// <summary>
    /// Holds the single StringKey that code in this assembly reads its strings from.
    /// </summary>
    internal static class LanguageFactory
    {
        private static StringKey _languageKeys;

        public static StringKey LanguageKeys
        {
            get
            {
                // The instance is created the first time it is read and kept from then on; nothing
                // else assigns the field.
                return _languageKeys ?? (_languageKeys = new StringKey());
            }
        }
    }

    /// <summary>
    /// Derives from FrameworkElement only to get TryFindResource. Because it never sits in a visual
    /// tree, a lookup checks its own Resources, then the application resources, then the theme and
    /// system resources.
    /// </summary>
    internal class StringKey : FrameworkElement, INotifyPropertyChanged
    {
        #region INotifyPropertyChanged
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given arguments; the null check makes it do nothing when
        /// no handler is attached.
        /// </summary>
        public void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
        #endregion


        /// <summary>
        /// Every getter in this class works the same way: it looks up the key that matches the
        /// property name and returns that value's string form. Nothing is cached, so each read
        /// reflects the dictionaries loaded at that moment.
        /// </summary>
        public string TeachPlanIn_GenerateData
        {
            get
            {
                string source = "TeachPlanIn_GenerateData";
                object resource =  TryFindResource(source);
                // TryFindResource yields null when a key is not found, and the result is used
                // directly, so every key read here must be present in the loaded resources before
                // the getter runs.
                return resource.ToString();
            }
        }

        public string TeachPlanIn_Export
        {
            get
            {
                string source = "TeachPlanIn_Export";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }

        public string TeachPlanIn_Import
        {
            get
            {
                string source = "TeachPlanIn_Import";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }

        public string TeachPlanIn_SaveTeachPlan
        {
            get
            {
                string source = "TeachPlanIn_SaveTeachPlan";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }

        public string TeachPlanIn_DownloadWordFail
        {
            get
            {
                string source = "TeachPlanIn_DownloadWordFail";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }

        public string TeachPlanIn_SelectTeachPlan
        {
            get
            {
                string source = "TeachPlanIn_SelectTeachPlan";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }

        public string TeachPlanIn_FileError
        {
            get
            {
                string source = "TeachPlanIn_FileError";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }

        public string TeachPlanIn_ConfirmFile
        {
            get
            {
                string source = "TeachPlanIn_ConfirmFile";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }

        /// <summary>
        /// This key is separate from TeachPlanIn_ConfirmFile and is looked up on its own; the two
        /// values do not depend on each other.
        /// </summary>
        public string TeachPlanIn_ConfirmFile2
        {
            get
            {
                string source = "TeachPlanIn_ConfirmFile2";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }

        public string TeachPlanIn_ExportSuccess
        {
            get
            {
                string source = "TeachPlanIn_ExportSuccess";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }

        public string TeachPlanIn_CreatePerson
        {
            get
            {
                string source = "TeachPlanIn_CreatePerson";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }

        public string TeachPlanIn_CreateTime
        {
            get
            {
                string source = "TeachPlanIn_CreateTime";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }

        public string TeachPlanIn_TeachPlanName
        {
            get
            {
                string source = "TeachPlanIn_TeachPlanName";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }

        public string TeachPlanIn_Resource
        {
            get
            {
                string source = "TeachPlanIn_Resource";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }

        public string TeachPlanIn_BookInformation
        {
            get
            {
                string source = "TeachPlanIn_BookInformation";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }

        public string TeachPlanIn_TeachInformation
        {
            get
            {
                string source = "TeachPlanIn_TeachInformation";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }

        public string TeachPlanIn_TeachProcess
        {
            get
            {
                string source = "TeachPlanIn_TeachProcess";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }

        public string TeachPlanIn_BlackboardDesign
        {
            get
            {
                string source = "TeachPlanIn_BlackboardDesign";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }

        public string TeachPlanIn_Reflection
        {
            get
            {
                string source = "TeachPlanIn_Reflection";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }
        /// <summary>
        /// When adding a key, the string literal must match the resource key exactly. The getter
        /// never derives it from the property name, so a typo in either one breaks only that single
        /// lookup.
        /// </summary>
        public string TeachPlanIn_BookName
        {
            get
            {
                string source = "TeachPlanIn_BookName";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }
        public string TeachPlanIn_UnitName
        {
            get
            {
                string source = "TeachPlanIn_UnitName";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }
        public string TeachPlanIn_TermName
        {
            get
            {
                string source = "TeachPlanIn_TermName";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }
        public string TeachPlanIn_TeachPrepare
        {
            get
            {
                string source = "TeachPlanIn_TeachPrepare";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }
        public string TeachPlanIn_CatalogName
        {
            get
            {
                string source = "TeachPlanIn_CatalogName";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }
        public string TeachPlanIn_CustomLayer
        {
            get
            {
                string source = "TeachPlanIn_CustomLayer";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }
        public string TeachPlanIn_CustomAttribute
        {
            get
            {
                string source = "TeachPlanIn_CustomAttribute";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }

        public string TeachPlanIn_RichText
        {
            get
            {
                string source = "TeachPlanIn_RichText";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }

        public string TeachPlanIn_RichTextField
        {
            get
            {
                string source = "TeachPlanIn_RichTextField";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }

        public string TeachPlanIn_ConfirmCite
        {
            get
            {
                string source = "TeachPlanIn_ConfirmCite";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }

        /// <summary>
        /// Used for export messages, like the next key. Its text comes from the same dictionaries
        /// as the other keys, so the language resources need an entry for it too.
        /// </summary>
        public string TeachPlanIn_ExportFileExtensionError
        {
            get 
            { 
                string source = "TeachPlanIn_ExportFileExtensionError";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }

        public string TeachPlanIn_ExportFileFailed
        {
            get
            {
                string source = "TeachPlanIn_ExportFileFailed";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }


        /// <summary>
        /// The last key in the class follows the same pattern; new keys are added as more
        /// properties in this shape.
        /// </summary>
        public string TeachPlanIn_SyncResourcesSuccess
        {
            get
            {
                string source = "TeachPlanIn_SyncResourcesSuccess";
                object resource = TryFindResource(source);
                return resource.ToString();
            }
        }
    }
}
