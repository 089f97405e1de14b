/*
 * Bindable selection item for a teach task type, with a display name and a selected flag. Each
 * setter stores the value and raises PropertyChanged, even when the value is unchanged.
 */
using System;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.TeachTaskPlayer.Model
{
    public class TeachTaskTypeSelecteModel : ModelBase
    {
        private AddinService.Enum.TeachTask.TeachTaskType _teachTaskType;
        public AddinService.Enum.TeachTask.TeachTaskType TeachTaskType
        {
            get { return this._teachTaskType; }
            set
            {
                this._teachTaskType = value;
                // The string passed must match the property name exactly, or bound controls will
                // not refresh.
                this.RaisePropertyChanged("TeachTaskType");
            }
        }


        private string _typeName;
        public string TypeName
        {
            get { return this._typeName; }
            set
            {
                this._typeName = value;
                this.RaisePropertyChanged("TypeName");
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return this._isSelected; }
            set
            {
                this._isSelected = value;
                this.RaisePropertyChanged("IsSelected");
            }
        }


    }
}
