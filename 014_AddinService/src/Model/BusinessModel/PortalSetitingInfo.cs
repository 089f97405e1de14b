/*
 * Bindable record for one internal gateway setting per module: scheme, port, address and a flag
 * marking the last used entry. Every setter stores the value and raises a change notification with
 * the property's name. None of them checks for equality, so assigning the same value still
 * notifies bound views.
 */
using RalmeNix.LaunchMVVM.Model;

namespace AddinService.Model.BusinessModel
{
    /// <summary>
    /// 内网IP地址配置信息实体
    /// </summary>
    public class PortalSetitingInfo : ModelBase
    {
        private string _moduleName;
        /// <summary>
        /// 模块名称，如：登录，个人中心等
        /// </summary>
        public string ModuleName
        {
            get
            {
                return _moduleName;
            }
            set
            {
                _moduleName = value;
                // The string passed here must match the property name exactly, or bindings on
                // ModuleName will not refresh.
                RaisePropertyChanged("ModuleName");
            }
        }

        private string _portal;
        /// <summary>
        /// 内部网关协议，http:\\ 或 https:\\   
        /// </summary>
        public string Portal
        {
            get
            {
                return _portal;
            }
            set
            {
                _portal = value;
                RaisePropertyChanged("Portal");
            }
        }

        private string _port;
        /// <summary>
        /// 内部网关端口号，可以为空
        /// </summary>
        public string Port
        {
            get
            {
                return _port;
            }
            set
            {
                _port = value;
                RaisePropertyChanged("Port");
            }
        }

        private string _address;
        /// <summary>
        /// 内部网关地址
        /// </summary>
        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
                RaisePropertyChanged("Address");
            }
        }

        private bool _isLastConfig;
        /// <summary>
        /// 网段是否是上次所使用的
        /// </summary>
        public bool IsLastConfig
        {
            get
            {
                return _isLastConfig;
            }
            set
            {
                _isLastConfig = value;
                // This setter changes only this instance; it does not touch IsLastConfig on any
                // other setting.
                RaisePropertyChanged("IsLastConfig");
            }
        }
    }
}
