/*
 * Pairs a display text with an integer value for one screen cast quality choice; both setters
 * raise a change notice under the property's own name, so bound views refresh.
 */
using RalmeNix.LaunchMVVM.Model;

namespace AddinService.Model.ScreenCast
{
    /// <summary>
    /// 当前选择画质详细信息
    /// </summary>
    public class ScreenCastSettingDisplayInfo : ModelBase
    {
        private string _displayKey;

        /// <summary>
        /// 显示值
        /// </summary>
        public string Displaykey
        {
            get { return _displayKey; }
            set
            {
                _displayKey = value;
                // The notice name keeps the lowercase k of Displaykey; a binding must use that
                // exact spelling.
                RaisePropertyChanged("Displaykey");
            }
        }

        private int _displayValue;

        /// <summary>
        /// 参数值
        /// </summary>
        public int DisplayValue
        {
            get { return _displayValue; }
            set
            {
                _displayValue = value;
                RaisePropertyChanged("DisplayValue");
            }
        }

    }
}
