/*
 * Bindable share range option with a Checked state, a Name and a Type. Each setter stores the
 * value and raises PropertyChanged under the property's own name on every assignment, even when
 * the value is unchanged. ContentBase.name, by contrast, compares first.
 */
namespace RalmeNix.JsonModel.ResourceOperate
{
    using RalmeNix.LaunchMVVM.Model;
    using global::System;

    [Serializable]
    public class ShareRangeInfo : ModelBase
    {
        private bool _checked;
        private string _name;
        private string _type;

        public bool Checked
        {
            get => 
                this._checked;
            set
            {
                this._checked = value;
                base.RaisePropertyChanged("Checked");
            }
        }

        public string Name
        {
            get => 
                this._name;
            set
            {
                this._name = value;
                base.RaisePropertyChanged("Name");
            }
        }

        public string Type
        {
            get => 
                this._type;
            set
            {
                this._type = value;
                base.RaisePropertyChanged("Type");
            }
        }
    }
}
