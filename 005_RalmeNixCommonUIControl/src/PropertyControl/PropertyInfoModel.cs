/*
 * A notifying model for one property entry, with book and chapter fields, that can also act as an
 * IComparer sorting such entries by PropertyFactor. DictName, IsChecked, BookId, BookName and
 * ChapterName raise a change notification through ModelBase only when the new value differs.
 * DictId, DictValue and PropertyFactor are plain auto-properties and raise none.
 */
using System.Collections;
using RalmeNix.LaunchMVVM.Model;
namespace RalmeNix.CommonUIControl.PropertyControl
{
    /// <summary>
    /// 素材属性属性实体
    /// </summary>
    public class PropertyInfoModel:ModelBase,IComparer
    {
        /// <summary>
        /// DictName starts as an empty string, while the other string fields start as null.
        /// </summary>
        private string _dictName = string.Empty;
        private bool _isChecked;
        /// <summary>
        /// 属性ID
        /// </summary>
        public string DictId { get; set; }
        /// <summary>
        /// 属性名称
        /// </summary>
        public string DictName
        {
            get { return _dictName; }
            set
            {
                // String equality compares by value, so assigning the same text again raises no
                // notification.
                if (value != _dictName)
                {
                    _dictName = value;
                    RaisePropertyChanged("DictName");
                }
            }
        }
        /// <summary>
        /// 变化的值，这个在传值之前已经转化成so的专有属性了
        /// </summary>
        public string DictValue { get; set; }
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    RaisePropertyChanged("IsChecked");
                }
            }
        }
        private string _bookId;
        /// <summary>
        /// BookId 书本ID
        /// </summary>
        public string BookId
        {
            get { return _bookId; }
            set
            {
                if (_bookId != value)
                {
                    _bookId = value;
                    RaisePropertyChanged("BookId");
                }
            }
        }

        private string _bookName;
        /// <summary>
        /// BookName 书本名称
        /// </summary>
        public string BookName
        {
            get { return _bookName; }
            set
            {
                if (_bookName != value)
                {
                    _bookName = value;
                    RaisePropertyChanged("BookName");
                }
            }
        }

        private string _chapterName;
        /// <summary>
        /// ChapterName 章节名字
        /// </summary>
        public string ChapterName
        {
            get { return _chapterName; }
            set
            {
                if (_chapterName != value)
                {
                    _chapterName = value;
                    RaisePropertyChanged("ChapterName");
                }
            }
        }
        /// <summary>
        /// 属性因子
        /// </summary>
        public PropertyFactorEnum PropertyFactor { get; set; }
        #region IComparer Members

        /// <summary>
        /// Orders entries by the numeric values of their PropertyFactor. For example, factors 2 and
        /// 5 return -1. If either argument is null or not a PropertyInfoModel, the result is 0 and
        /// the two count as equal. It reads no state of its own instance, so any instance can serve
        /// as the comparer, for example in ArrayList.Sort(new PropertyInfoModel()).
        /// </summary>
        public int Compare(object x, object y)
        {
            PropertyInfoModel arg1 = x as PropertyInfoModel;
            PropertyInfoModel arg2 = y as PropertyInfoModel;
            if (arg1 == null || arg2 == null)
                return 0;
            return ((int)arg1.PropertyFactor).CompareTo((int)arg2.PropertyFactor);
        }

        #endregion
    }
}
