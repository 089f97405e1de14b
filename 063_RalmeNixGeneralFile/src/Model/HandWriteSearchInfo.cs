/*
 * Bindable model for one search result, which can carry either a network SearchApiResp or a local
 * resource. Each setter stores the value and raises PropertyChanged with the property's name, even
 * when the new value equals the old one. The ApiInfo and ResourceInfo getters create an empty
 * instance on first read, so they never return null, even after null has been assigned.
 */
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.WebSearch;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.GeneralFile.Model
{
    public class HandWriteSearchInfo : ModelBase
    {
        /// <summary>
        /// Plain int; this class gives its values no meaning and accepts any number.
        /// </summary>
        private int _modelType;
        private SearchApiResp _apiInfo;
        private resource _resourceInfo;
        private IconTypes _icon;
        private string _name;
        private bool _isPadSupport;
        private string _pictureUrl;
        private string _contentKey;

        /// <summary>
        /// 模式类型
        /// </summary>
        public int ModelType
        {
            get => _modelType;
            set
            {
                _modelType = value;
                // The name is passed as a literal string, so renaming the property without
                // updating this text stops bindings from seeing changes.
                RaisePropertyChanged("ModelType");
            }
        }

        /// <summary>
        /// 网络
        /// </summary>
        public SearchApiResp ApiInfo
        {
            // If _apiInfo is null, reading creates a new empty SearchApiResp and stores it without
            // raising PropertyChanged.
            get => _apiInfo ?? (_apiInfo = new SearchApiResp());
            set
            {
                _apiInfo = value;
                RaisePropertyChanged("ApiInfo");
            }
        }

        /// <summary>
        /// 本地
        /// </summary>
        public resource ResourceInfo
        {
            // Same lazy creation as ApiInfo: a null field is replaced by a new empty resource,
            // with no change notification.
            get => _resourceInfo ?? (_resourceInfo = new resource());
            set
            {
                _resourceInfo = value;
                RaisePropertyChanged("ResourceInfo");
            }
        }

        /// <summary>
        /// 图标类型
        /// </summary>
        public IconTypes Icon
        {
            get => _icon;
            set
            {
                _icon = value;
                RaisePropertyChanged("Icon");
            }
        }

        /// <summary>
        /// 显示名称
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// 是否平板可用
        /// </summary>
        public bool IsPadSupport
        {
            get => _isPadSupport;
            set
            {
                _isPadSupport = value;
                RaisePropertyChanged("IsPadSupport");
            }
        }

        /// <summary>
        /// 图片路径
        /// </summary>
        public string PictureUrl
        {
            get => _pictureUrl;
            set
            {
                _pictureUrl = value;
                RaisePropertyChanged("PictureUrl");
            }
        }

        /// <summary>
        /// 组，页，对象的唯一Key保存，便于后面跳转处理
        /// </summary>
        public string ContentKey
        {
            // Plain string with no format check; this class stores whatever key it is given.
            get => _contentKey;
            set
            {
                _contentKey = value;
                RaisePropertyChanged("ContentKey");
            }
        }
    }
}
