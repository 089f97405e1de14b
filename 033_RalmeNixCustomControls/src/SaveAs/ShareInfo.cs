/*
 * Represents one share option for binding: display name, value and id strings, plus an IsChecked
 * flag. Each setter ignores an equal value and otherwise stores it and raises a change notice
 * through ModelBase's RaisePropertyChanged, using the property's own name.
 */
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.CustomControls.SaveAs
{
    public class ShareInfo : ModelBase
    {
        /// <summary>
        /// Strings start empty rather than null, so a comparison such as DictId == "2" or a read of
        /// DictValue sees null only if a caller assigns it.
        /// </summary>
        private string _dictName = string.Empty;

        public string DictName
        {
            get { return _dictName; }
            set
            {
                // The equality guard skips notices, and therefore binding updates, when a set does
                // not change the value.
                if (value == _dictName)
                    return;
                _dictName = value;
                RaisePropertyChanged("DictName");
            }
        }

        private string _dictValue = string.Empty;

        public string DictValue
        {
            get { return _dictValue; }
            set
            {
                if (value == _dictValue)
                    return;
                _dictValue = value;
                RaisePropertyChanged("DictValue");
            }
        }

        private string _dictId = string.Empty;

        public string DictId
        {
            get { return _dictId; }
            set
            {
                if (value == _dictId)
                    return;
                _dictId = value;
                RaisePropertyChanged("DictId");
            }
        }

        /// <summary>
        /// The save-as dialog reads this flag to choose the selected share and to fill the result's
        /// Share value.
        /// </summary>
        private bool _isChecked;

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (value == _isChecked)
                    return;
                _isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }
    }
}
