/*
 * Provides localized message strings through one lazily created StringKey object. Each of its
 * properties looks up a resource whose key equals the property name. Callers read
 * LanguageFactory.LanguageKeys and then a property. Nothing is cached per string, so each read
 * does a fresh lookup and reflects whatever dictionaries are loaded at that moment.
 * OnPropertyChanged lets code outside this class raise change notifications, so bindings to these
 * properties read them again.
 */
using MelroRex.LaunchUtils;
using System;
using System.ComponentModel;
using System.Windows;

namespace RalmeNix.GeoPanel.Language
{
    static class LanguageFactory
    {
        private static StringKey _languageKeys;

        /// <summary>
        /// The null check and the construction both run inside the delegate passed to
        /// DispatcherUtils.Invoke. The field is read only after that call returns, so later reads
        /// reuse the same instance rather than creating another.
        /// </summary>
        public static StringKey LanguageKeys
        {
            get
            {
                DispatcherUtils.Invoke(new Action(() => {
                    if (_languageKeys == null)
                    {
                        _languageKeys = new StringKey();
                    }
                }));
                return LanguageFactory._languageKeys;
            }
        }
    }

    /// <summary>
    /// Derives from FrameworkElement, which supplies TryFindResource. The instance is never placed
    /// in an element tree here, so lookups reach application-level and theme resources rather than
    /// any window's resources.
    /// </summary>
    class StringKey : FrameworkElement, INotifyPropertyChanged
    {
        public string GeoPanel_DownloadError
        {
            get
            {
                // Each getter requires its key to be present in a loaded resource dictionary,
                // because ToString is called directly on the lookup result. A resource that is not
                // a string yields that object's ToString text.
                return this.TryFindResource("GeoPanel_DownloadError").ToString();
            }
        }

        public string GeoPanel_GetDownloadFailedInfo
        {
            get
            {
                return this.TryFindResource("GeoPanel_GetDownloadFailedInfo").ToString();
            }
        }

        public string GeoPanel_FileNotExist
        {
            get
            {
                return this.TryFindResource("GeoPanel_FileNotExist").ToString();
            }
        }

        public string GeoPanel_CopyrightInformation
        {
            get
            {
                return this.TryFindResource("GeoPanel_CopyrightInformation").ToString();
            }
        }

        public string GeoPanel_DownloadInstallation
        {
            get
            {
                return this.TryFindResource("GeoPanel_DownloadInstallation").ToString();
            }
        }

        public string GeoPanel_DetectionFailure
        {
            get
            {
                return this.TryFindResource("GeoPanel_DetectionFailure").ToString();
            }
        }

        public string GeoPanel_TemplateDoesNotExist
        {
            get
            {
                return this.TryFindResource("GeoPanel_TemplateDoesNotExist").ToString();
            }
        }

        public string GeoPanel_OpenFailure
        {
            get
            {
                return this.TryFindResource("GeoPanel_OpenFailure").ToString();
            }
        }

        public string GeoPanel_CreateHandleError
        {
            get
            {
                return this.TryFindResource("GeoPanel_CreateHandleError").ToString();
            }
        }

        public string GeoPanel_FormulaSourceFileDownloadFailed
        {
            get
            {
                return this.TryFindResource("GeoPanel_FormulaSourceFileDownloadFailed").ToString();
            }
        }

        public string GeoPanel_SaveFailure
        {
            get
            {
                return this.TryFindResource("GeoPanel_SaveFailure").ToString();
            }
        }

        public string GeoPanel_PushFailure
        {
            get
            {
                return this.TryFindResource("GeoPanel_PushFailure").ToString();
            }
        }

        public string GeoPanel_ContextFree
        {
            get
            {
                return this.TryFindResource("GeoPanel_ContextFree").ToString();
            }
        }

        public string GeoPanel_DeleteFaild
        {
            get
            {
                return this.TryFindResource("GeoPanel_DeleteFaild").ToString();
            }
        }

        public string GeoPanel_OperationClipboard
        {
            get
            {
                return this.TryFindResource("GeoPanel_OperationClipboard").ToString();
            }
        }

        public string GeoPanel_SaveasNoEffect
        {
            get
            {
                return this.TryFindResource("GeoPanel_SaveasNoEffect").ToString();
            }
        }

        public string GeoPanel_AddResourceFailed
        {
            get
            {
                return this.TryFindResource("GeoPanel_AddResourceFailed").ToString();
            }
        }

        public string GeoPanel_ModifyResourcesFailed
        {
            get
            {
                return this.TryFindResource("GeoPanel_ModifyResourcesFailed").ToString();
            }
        }

        public string GeoPanel_ShareIsNotNull
        {
            get
            {
                return this.TryFindResource("GeoPanel_ShareIsNotNull").ToString();
            }
        }

        public string GeoPanel_ReleaseSucceed
        {
            get
            {
                return this.TryFindResource("GeoPanel_ReleaseSucceed").ToString();
            }
        }

        public string GeoPanel_GeoPanelAlreadyExist
        {
            get
            {
                return this.TryFindResource("GeoPanel_GeoPanelAlreadyExist").ToString();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the caller's args. In WPF, passing a null or empty property
        /// name asks bindings to refresh every property of this object.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, e);
            }
        }
    }
}
