using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using RalmeNix.LaunchMVVM.Utils;

namespace RalmeNix.LaunchMVVM.Model
{
    /// <summary>
    /// Base of bindable models: property change notification, values kept by property name
    /// (GetValue/SetValue), and an edit flag. Once IsLoaded is set, every change notification of a
    /// property that is not marked [IgnoreModifyCheck] sets EditFlag, so loading or deserialising a
    /// model does not count as an edit.
    /// </summary>
    public abstract class ModelBase : INotifyPropertyChanged
    {
        private static readonly Dictionary<string, bool> IgnoredProperties = new Dictionary<string, bool>();

        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// True once the model has been filled; from then on changes set EditFlag.
        /// </summary>
        [XmlIgnore, IgnoreDataMember]
        public bool IsLoaded { get; set; }

        /// <summary>
        /// True when a property changed after loading.
        /// </summary>
        [XmlIgnore, IgnoreDataMember]
        public bool EditFlag { get; set; }

        public void SetEditFlag(bool editFlag)
        {
            EditFlag = editFlag;
        }

        public virtual bool IsEdit()
        {
            return EditFlag;
        }

        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (IsLoaded && propertyName != null && !IsIgnored(GetType(), propertyName))
            {
                EditFlag = true;
            }
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            RaisePropertyChanged(PropertyName(propertyExpression));
        }

        private static string PropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            var member = propertyExpression.Body as MemberExpression;
            if (member == null) throw new ArgumentException("The expression must name a property.", "propertyExpression");
            return member.Member.Name;
        }

        /// <summary>
        /// Sets the field and raises the change notification when the value differs.
        /// </summary>
        protected void UpdateProper<T>(ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            RaisePropertyChanged(propertyName);
        }

        protected void UpdateProper<T>(ref T field, T value, Expression<Func<T>> propertyExpression)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            RaisePropertyChanged(propertyExpression);
        }

        protected T GetValue<T>([CallerMemberName] string propertyName = null)
        {
            object value;
            lock (_values)
            {
                if (!_values.TryGetValue(propertyName, out value)) return default(T);
            }
            return (T)value;
        }

        protected T GetValue<T>(Expression<Func<T>> propertyExpression)
        {
            return GetValue<T>(PropertyName(propertyExpression));
        }

        protected void SetValue<T>(Expression<Func<T>> propertyExpression, T value)
        {
            SetValue(PropertyName(propertyExpression), value);
        }

        protected void SetValue<T>(string propertyName, T value)
        {
            lock (_values)
            {
                object old;
                if (_values.TryGetValue(propertyName, out old) && Equals(old, value)) return;
                _values[propertyName] = value;
            }
            RaisePropertyChanged(propertyName);
        }

        protected void SetValue(object value, [CallerMemberName] string propertyName = null)
        {
            SetValue<object>(propertyName, value);
        }

        private static bool IsIgnored(Type type, string propertyName)
        {
            string key = type.FullName + "." + propertyName;
            lock (IgnoredProperties)
            {
                bool ignored;
                if (!IgnoredProperties.TryGetValue(key, out ignored))
                {
                    ignored = type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Any(p => p.Name == propertyName && p.IsDefined(typeof(IgnoreModifyCheckAttribute), true));
                    IgnoredProperties.Add(key, ignored);
                }
                return ignored;
            }
        }
    }
}
