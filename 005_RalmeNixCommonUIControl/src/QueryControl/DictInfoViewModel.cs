/*
 * Wraps one data-dictionary entry so a query control can bind to it. The constructor either copies
 * a given JSON entry into a private instance or builds a placeholder whose name is the
 * GlobalLanguage_All language key. The string properties then read and write that private copy
 * directly. IsChecked and IsEnabled hold UI state kept apart from the entry and raise change
 * notifications only when their value actually changes.
 */
using RalmeNix.GlobalLanguage;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.CommonUIControl.QueryControl
{
    /// <summary>
    /// 数据字典业务类型数据视图层      
    /// </summary>
    public class DictInfoViewModel : ModelBase
    {
        #region field
        /// <summary>
        /// Created in both constructor branches, so it is never null afterwards and the property
        /// accessors need no null check.
        /// </summary>
        private readonly RalmeNix.JsonModel.Other.GetDictItemList.DictInfo _jsonModel;
        private bool _isChecked;
        /// <summary>
        /// Items start enabled unless a caller turns them off.
        /// </summary>
        private bool _isEnabled=true;
        #endregion

        #region ctor
        /// <summary>
        /// 创建数据字典业务类型数据视图层模型(基于数据接口)
        /// </summary>
        /// <param name="jsonModel">数据字典业务类型Json模型(数据接口)</param>
        /// <param name="factorModel">因素模型</param>
        public DictInfoViewModel(RalmeNix.JsonModel.Other.GetDictItemList.DictInfo jsonModel = null, FactorModel factorModel=FactorModel.EmptyFactor)
        {
            if (jsonModel != null)
            {
                // The field-by-field copy keeps setter writes from reaching the caller's object,
                // and later changes to that object are not seen here.
                _jsonModel = new RalmeNix.JsonModel.Other.GetDictItemList.DictInfo()
                {
                    dictId = jsonModel.dictId,
                    dictName = jsonModel.dictName,
                    dictValue = jsonModel.dictValue,
                    dictTypeId = jsonModel.dictTypeId,
                    isLeaf = jsonModel.isLeaf,
                    parentDictId = jsonModel.parentDictId,
                    sortNo = jsonModel.sortNo
                };
            }
            else
            {
                // With no input entry, dictId and dictValue are null, and the name comes from the
                // language key; the type, parent and sort fields keep the new object's defaults.
                _jsonModel = new RalmeNix.JsonModel.Other.GetDictItemList.DictInfo()
                {
                    dictId = null,
                    dictName = LanguageFactory.LanguageKeys.GlobalLanguage_All,
                    dictValue = null,
                };
            }

            // When omitted, factorModel is EmptyFactor; it is stored separately from the wrapped
            // entry.
            FactorModelType = factorModel;
        }

        #endregion

        #region public property

        /// <summary>
        /// 数据字典位置标识
        /// </summary>
        public string DictId
        {
            get { return _jsonModel.dictId; }
            // Setters here only write the private copy and raise no change notification, so bound
            // views are not told about these edits.
            set { _jsonModel.dictId = value; }
        }

        /// <summary>
        /// 数据字典名称
        /// </summary>
        public string DictName
        {
            get { return _jsonModel.dictName; }
            set { _jsonModel.dictName = value; }
        }

        /// <summary>
        /// 数据字典字符值
        /// </summary>
        public string DictValue
        {
            get { return _jsonModel.dictValue; }
            set { _jsonModel.dictValue = value; }
        }

        /// <summary>
        /// 数据字典排序
        /// </summary>
        public string SortNo
        {
            get { return _jsonModel.sortNo; }
            set { _jsonModel.sortNo = value; }
        }

        /// <summary>
        /// 数据字典业务类型ID
        /// </summary>
        public string DictTypeId
        {
            get { return _jsonModel.dictTypeId; }
            set { _jsonModel.dictTypeId = value; }
        }

        /// <summary>
        /// 父级数据字典位置ID
        /// </summary>
        public string ParentDictId
        {
            get { return _jsonModel.parentDictId; }
            set { _jsonModel.parentDictId = value; }
        }

        /// <summary>
        /// 数据字典因素模型
        /// </summary>
        public FactorModel FactorModelType { get; set; }
        #endregion

        #region public bindable property

        /// <summary>
        /// 是否选择绑定属性
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                // Assigning the current value again is ignored; setting true twice raises only one
                // notification.
                if (value != _isChecked)
                {
                    _isChecked = value;
                    RaisePropertyChanged("IsChecked");
                }
            }
        }


        /// <summary>
        /// 是否可用绑定属性
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                // Same guard as IsChecked: only a real change of state notifies the binding.
                if (value != _isEnabled)
                {
                    _isEnabled = value;
                    RaisePropertyChanged("IsEnabled");
                }
            }
        }



        #endregion

    }
}
