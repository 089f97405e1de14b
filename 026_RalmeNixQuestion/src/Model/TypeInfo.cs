/*
 * Holds one question-type entry: level and label ids and names plus a table key. Only the checked
 * state raises change notifications, so bound views follow selection changes but not changes to
 * the string properties.
 */
using System.ComponentModel;

namespace RalmeNix.Question.Model
{
    public class TypeInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// 题型等级ID
        /// </summary>
        public string TypeLevelId { get; set; }
        /// <summary>
        /// 题型等级名称
        /// </summary>
        public string TypeLevelName { get; set; }
        /// <summary>
        /// 题型等级标签ID
        /// </summary>
        public string TypeLevelLabelId { get; set; }
        /// <summary>
        /// 题型等级标签名称
        /// </summary>
        public string TypeLevelLabelName { get; set; }
        /// <summary>
        /// 题型表ID
        /// </summary>
        public string TypeKey { get; set; }
        /// <summary>
        /// 是否选中
        /// </summary>
        private bool isChecked;

        public bool IsChecked
        {
            get { return isChecked; }
            // Raises PropertyChanged on every assignment, even when the new value equals the old
            // one.
            set { isChecked = value;
                      FirePropertyChanged("IsChecked");
            }
        }

        #region 事件触发
        public event PropertyChangedEventHandler PropertyChanged;
        private void FirePropertyChanged(string propertyName)
        {
            // Checks for subscribers first, because invoking the event with no handlers attached
            // would throw a NullReferenceException.
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

    }
}
