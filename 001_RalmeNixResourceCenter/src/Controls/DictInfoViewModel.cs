/*
 * Wraps one dictionary entry as a bindable filter option. The constructor copies the given
 * DictInfo, or builds an "All" entry when none is given. The string properties read and write that
 * private copy. IsChecked and IsEnabled hold the option's UI state and raise change notifications.
 * ScreenControlModel builds its scene, file-type, sort and share-range option lists from these
 * objects.
 */
using System;
using System.Linq;
using RalmeNix.JsonModel.Other.GetDictItemList;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.GlobalLanguage;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.CommonUIControl.QueryControl;

namespace RalmeNix.ResourceCenter.Controls
{
    /// <summary>
    /// 字典筛选值
    /// </summary>
    public class DictInfoViewModel : ModelBase
    {

        /// <summary>
        /// Private copy of the entry; every property below reads and writes this object, never the
        /// DictInfo passed to the constructor.
        /// </summary>
        private readonly DictInfo _jsonModel;

        /// <summary>
        /// With no argument the option becomes an "All" entry whose id and value are null. Callers
        /// often overwrite DictName and DictValue in an object initializer right after, as the
        /// file-type and sort lists do.
        /// </summary>
        public DictInfoViewModel(DictInfo jsonModel = null, FactorModel factorModel = FactorModel.EmptyFactor)
        {

            if (jsonModel == null)
            {
                //默认All  
                _jsonModel = new DictInfo()
                    {
                        dictId = null,
                        dictName = LanguageFactory.LanguageKeys.GlobalLanguage_All,
                        dictValue = null
                    };
            }
            else
            {
                // Field-by-field copy, so later edits through the setters don't change the
                // caller's DictInfo.
                _jsonModel = new DictInfo()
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
            FactorModelType = factorModel;
        }

        public string DictId
        {
            get
            {
                return _jsonModel.dictId;
            }
            set
            {
                _jsonModel.dictId = value;
            }
        }

        public string DictName
        {
            get
            {
                return _jsonModel.dictName;
            }
            set
            {
                _jsonModel.dictName = value;
            }
        }

        public string DictValue
        {
            get
            {
                return _jsonModel.dictValue;
            }
            set
            {
                _jsonModel.dictValue = value;
            }
        }

        /// <summary>
        /// For the sort options SortNo holds the sort direction, "ASC" or "DESC", rather than a
        /// position.
        /// </summary>
        public string SortNo
        {
            get
            {
                return _jsonModel.sortNo;
            }
            set
            {
                _jsonModel.sortNo = value;
            }
        }

        public string DictTypeId
        {
            get
            {
                return _jsonModel.dictTypeId;
            }
            set
            {
                _jsonModel.dictTypeId = value;
            }
        }

        /// <summary>
        /// 父字典ｉｄ
        /// </summary>
        public string ParentDictId
        {
            get
            {
                return _jsonModel.parentDictId;
            }
            set
            {
                _jsonModel.parentDictId = value;
            }
        }

        /// <summary>
        /// 筛选类型
        /// </summary>
        public FactorModel FactorModelType
        {
            get;
            set;
        }

        private bool _isChecked;

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                // The notification fires only on a real change, so setting the same value twice
                // raises nothing.
                if (value != _isChecked)
                {
                    _isChecked = value;
                    RaisePropertyChanged("IsChecked");
                }
            }
        }

        /// <summary>
        /// Options start enabled.
        /// </summary>
        private bool _isEnabled = true;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (value != _isEnabled)
                {
                    _isEnabled = value;
                    RaisePropertyChanged("IsEnabled");
                }
            }
        }
    }
}
