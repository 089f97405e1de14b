/*
 * Bindable page-list item holding a position and a checked state; assigning either property raises
 * a change notification so that bound views update.
 */
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.CustomControls.Paper
{
    public class PageNumberInfo : ModelBase
    {
        private int _index;
        public int Index
        {
            get { return _index; }
            set
            {
                this._index = value;
                // Notifies on every assignment, even when the value is unchanged.
                this.RaisePropertyChanged("Index");
            }
        }

        private bool _isCheck;
        public bool IsCheck
        {
            get { return _isCheck; }
            set
            {
                _isCheck = value;
                this.RaisePropertyChanged("IsCheck");
            }
        }

       
    }
}
