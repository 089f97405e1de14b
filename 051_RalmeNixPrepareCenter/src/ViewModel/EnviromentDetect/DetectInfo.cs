/*
 * Holds one bindable item of data: an image source, an integer state, a tooltip text and a
 * download path. Each setter stores the value and raises change notification through ViewModelBase
 * under the property's own name. It does this only when the new value differs from the stored one,
 * so assigning the same value again causes no notification and no rebinding.
 */
using RalmeNix.LaunchMVVM;
using RalmeNix.LaunchMVVM.ViewModel;

namespace RalmeNix.PrepareCenter.ViewModel.EnviromentDetect
{
    public class DetectInfo : ViewModelBase
    {
        
        /// <summary>
        /// 图片url
        /// </summary>
        private string _imgSource;
        public string ImgSource
        {
            get { return _imgSource; }
            set
            {
                // Strings compare by content here, so an equal text built anew still counts as
                // unchanged, and null replaced by null raises nothing.
                if (value != _imgSource)
                {
                    _imgSource = value;
                    RaisePropertyChanged("ImgSource");
                }
            }
        }

        /// <summary>
        /// 状态
        /// </summary>
        private int _state;
        public int State
        {
            get { return _state; }
            set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged("State");
                }
            }
        }

        /// <summary>
        /// 信息提示
        /// </summary>
        private string _infoTooltip;
        public string InfoTooltip
        {
            get { return _infoTooltip; }
            set
            {
                if (value != _infoTooltip)
                {
                    _infoTooltip = value;
                    RaisePropertyChanged("InfoTooltip");
                }
            }
        }

        /// <summary>
        /// 插件下载路径
        /// </summary>
        private string _downloadPath;
        public string DownloadPath
        {
            get { return _downloadPath; }
            set
            {
                if (value != _downloadPath)
                {
                    _downloadPath = value;
                    RaisePropertyChanged("DownloadPath");
                }
            }
        }
    }
}
