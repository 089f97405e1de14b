/*
 * Holds the bindable state of the panel view: whether save and save-as are available and visible,
 * the save path, a window handle, a ResourceInfo and the list of lesson properties. Every property
 * keeps its value in ModelBase through GetValue and SetValue under a string key. Reads and writes
 * therefore share storage by key rather than by a backing field.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

using AddinService.Model.Resource;

using RalmeNix.CommonUIControl.PropertyControl;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.GeoPanel.Model
{
    public class GeoPanelModel : ModelBase
    {
        public bool CanSave
        {
            get
            {
                // The string key is the storage slot. A property's getter and setter must pass the
                // same key, or a value that was set is not read back.
                return GetValue<bool>("CanSave");
            }
            set
            {
                SetValue("CanSave", value);
            }
        }

        public bool CanSaveAs
        {
            get
            {
                return GetValue<bool>("CanSaveAs");
            }
            set
            {
                SetValue("CanSaveAs", value);
            }
        }

        public bool EnableSaved
        {
            get
            {
                // EnableSaved reads and writes the key "IsSaving", not its own name. Any code or
                // binding that reaches this value by key must use "IsSaving".
                return GetValue<bool>("IsSaving");
            }
            set
            {
                SetValue("IsSaving", value);
            }
        }

        public string SavePath
        {
            get
            {
                return GetValue<string>("SavePath");
            }
            set
            {
                SetValue("SavePath", value);
            }
        }

        public IntPtr Hwnd
        {
            get
            {
                return GetValue<IntPtr>("Hwnd");
            }
            set
            {
                SetValue("Hwnd", value);
            }
        }

        public ResourceInfo ResourceInfo
        {
            get
            {
                return GetValue<ResourceInfo>("ResourceInfo");
            }
            set
            {
                SetValue("ResourceInfo", value);
            }
        }

        public Visibility SaveAsState
        {
            get
            {
                return GetValue<Visibility>("SaveAsState");
            }
            set
            {
                SetValue("SaveAsState", value);
            }
        }

        public Visibility SaveState
        {
            get
            {
                return GetValue<Visibility>("SaveState");
            }
            set
            {
                SetValue("SaveState", value);
            }
        }

        public Visibility PropertyVisible 
        {
            get
            {
                return GetValue<Visibility>("PropertyVisible");
            }
            set
            {
                SetValue("PropertyVisible", value);
            }
        }

        public ObservableCollection<PropertyInfoModel> PrepareLessonProperties
        {
            get
            {
                return GetValue<ObservableCollection<PropertyInfoModel>>("PrepareLessonProperties");
            }
            // Setting replaces the whole collection object. Items added to the existing collection
            // raise that collection's own notifications instead.
            set
            {
                SetValue("PrepareLessonProperties", value);
            }
        }
    }
}
