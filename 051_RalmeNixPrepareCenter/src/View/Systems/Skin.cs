/*
 * Holds one skin choice as a bindable object with a key, a checked flag and a brush. Each setter
 * stores the new value and raises PropertyChanged with that property's name, but only when the
 * value actually differs, so assigning the current value again notifies no one.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalmeNix.PrepareCenter.View.Systems
{
    public class Skin : INotifyPropertyChanged
    {
        private string _skinKey;
        /// <summary>
        /// 皮肤名称
        /// </summary>
        public string SkinKey
        {
            get { return _skinKey; }
            set
            {
                if (_skinKey != value)
                {
                    _skinKey = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("SkinKey"));
                }
            }
        }


        private bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("IsChecked"));
                }
            }
        }

        private Brush _brush;

        public Brush Brush
        {
            get { return _brush; }
            set
            {
                // object.Equals copes with null on either side and otherwise uses the brush's own
                // equality, so replacing one brush with an equal brush raises no event.
                if (!Equals(_brush, value))
                {
                    _brush = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Brush"));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // With no subscribers the event field is null, so the check skips the call.
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }
    }
}
