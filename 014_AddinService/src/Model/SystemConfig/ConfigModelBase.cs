/*
 * Defines the configuration node used throughout the settings tree and two containers built from
 * it. A ConfigModelBase carries resource keys for its label and description, an IsLoad switch and
 * an optional KeyValue. ModuleConfigModel adds a dictionary of such nodes by FunctionKey, and
 * PreparationConfigModel adds a dictionary of modules by ModuleKey. Only some properties raise
 * change notification, so which edits a bound view sees depends on the property.
 */
using System.Collections.Generic;
using RalmeNix.LaunchMVVM.Model;

namespace AddinService.Model.SystemConfig
{
    /// <summary>
    /// 配置业务模型基类
    /// </summary>
    public class ConfigModelBase : ModelBase
    {

        #region Xp使用的实体属性

        public string ModuleKey { get; set; }

        private string _displayKey;
        /// <summary>
        /// ModuleKey, DisplayKey, DescKey, the two icons and KeyValueString raise no change
        /// notification, so they should be set before the node is shown.
        /// </summary>
        public string DisplayKey
        {
            get
            {
                return this._displayKey;
            }
            set
            {
                this._displayKey = value;
            }
        }

        private string _descKey;
        public string DescKey
        {
            get
            {
                return this._descKey;
            }
            set
            {
                this._descKey = value;
            }
        }


        /// <summary>
        /// Starts as an empty string, while the other string properties start as null.
        /// </summary>
        private string _description = "";

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }


        private bool _isLoad;

        /// <summary>
        /// This is the on/off switch of a module or function, and its setter notifies listeners.
        /// </summary>
        public bool IsLoad
        {
            get { return _isLoad; }
            set
            {
                _isLoad = value;
                RaisePropertyChanged("IsLoad");
            }
        }


        private bool _xpIsLoadNotifyView;

        public bool XpIsLoadNotifyView
        {
            get { return _xpIsLoadNotifyView; }
            set
            {
                _xpIsLoadNotifyView = value;
                RaisePropertyChanged("XpIsLoadNotifyView");
            }
        }


        private string _iconChecked;

        public string IconChecked
        {
            get { return _iconChecked; }
            set
            {
                _iconChecked = value;
            }
        }

        private string _iconUnChecked;
        public string IconUnChecked
        {
            get { return _iconUnChecked; }
            set
            {
                _iconUnChecked = value;
            }
        }

        /// <summary>
        /// Carries an extra value paired with a switch, such as "1" on the peer-assessment entries.
        /// Its setter notifies listeners.
        /// </summary>
        private string _keyValue;
        public string KeyValue
        {
            get { return this._keyValue; }
            set
            {
                _keyValue = value;
                this.RaisePropertyChanged("KeyValue");
            }
        }

        private string _keyValuestring;

        public string KeyValueString
        {
            get { return this._keyValuestring; }
            set { this._keyValuestring = value; }
        }

        #endregion
    }

    /// <summary>
    /// 模块下功能的配置
    /// </summary>
    public class ModuleConfigModel : ConfigModelBase
    {
        /// <summary>
        /// Notification fires only when the whole dictionary is replaced. Adding or removing
        /// entries in place is not announced, because Dictionary has no change events.
        /// </summary>
        private Dictionary<FunctionKey, ConfigModelBase> _functionSettings;

        public Dictionary<FunctionKey, ConfigModelBase> FunctionSettings
        {
            get { return _functionSettings; }
            set
            {
                _functionSettings = value;
                RaisePropertyChanged("FunctionSettings");
            }
        }
    }

    /// <summary>
    /// 备课配置
    /// </summary>
    public class PreparationConfigModel : ConfigModelBase
    {
        /// <summary>
        /// The same rule as FunctionSettings applies: only replacing the dictionary is announced.
        /// </summary>
        private Dictionary<ModuleKey, ModuleConfigModel> _moduleSettings;

        public Dictionary<ModuleKey, ModuleConfigModel> ModuleSettings
        {
            get { return _moduleSettings; }
            set
            {
                _moduleSettings = value;
                RaisePropertyChanged("ModuleSettings");
            }
        }
    }
}
