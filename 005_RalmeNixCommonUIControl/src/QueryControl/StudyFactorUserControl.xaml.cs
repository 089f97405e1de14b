/*
 * Shows checkable lists of sections, grades, terms, subjects and share ranges, all held by one
 * StudyFactorViewModel that is also the DataContext. A click reaches ButtonBase_OnClick or
 * ShareRangeRadioButton_Click, and both go to UpdateOptions. UpdateOptions fixes the checked
 * states of the clicked list with UpdateByList, collects the checked values with GetOptions and
 * raises the bubbling StudyFactorChanged event. SetData and ResetData write a selection into the
 * lists, and GetChosedFactors reads it back as one comma-joined entry per factor. Much of the code
 * assumes that, when HasAllOption is true, the first entry of each list is the "all" entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using AddinService.EventArgs.CommonUIControl;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Other.GetDictItemList;
using RalmeNix.JsonModel.Public.Enum;
using System.Windows.Media.Animation;
using RalmeNix.JsonModel.Dimension.GetSubjectList;

namespace RalmeNix.CommonUIControl.QueryControl
{
    /// <summary>
    /// StudyFactorUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class StudyFactorUserControl : UserControl
    {
        /// <summary>
        /// Builds the view model before anything else runs, so every method and the SelectionMode
        /// callback can read _studyFactorVm without waiting for the control to load.
        /// </summary>
        public StudyFactorUserControl()
        {
            InitializeComponent();

            // The same instance goes to the DataContext, so the XAML bindings and the code-behind
            // methods work on the same lists and visibility properties.
            _studyFactorVm=new StudyFactorViewModel();
            DataContext = _studyFactorVm;
        }

        private StudyFactorViewModel _studyFactorVm;

        /// <summary>
        /// Setting this changes only the field that the methods here read. DataContext still points
        /// to the instance created in the constructor.
        /// </summary>
        public StudyFactorViewModel StudyFactorVm
        {
            get { return _studyFactorVm; }
            set { _studyFactorVm = value; }
        }

        #region Events

        /// <summary>
        /// Raised by UpdateOptions after each user click. The new value is the result of GetOptions
        /// and the old value is always null.
        /// </summary>
        [Description("选项发生改变")]
        public event RoutedPropertyChangedEventHandler<StudyFactorChangedArgs> StudyFactorChanged
        {
            add { this.AddHandler(StudyFactorChangedEvent, value); }
            remove { this.RemoveHandler(StudyFactorChangedEvent, value); }
        }

        /// <summary>
        /// Uses the Bubble strategy, so any ancestor element can handle StudyFactorChanged without
        /// a direct reference to this control.
        /// </summary>
        public static readonly RoutedEvent StudyFactorChangedEvent =
            EventManager.RegisterRoutedEvent("StudyFactorChanged", RoutingStrategy.Bubble,
                                             typeof (RoutedPropertyChangedEventHandler<StudyFactorChangedArgs>),
                                             typeof (StudyFactorUserControl));

        #endregion

        #region Properties

        public Style CheckBoxStyle
        {
            get { return (Style) GetValue(CheckBoxStyleProperty); }
            set { SetValue(CheckBoxStyleProperty, value); }
        }

        public static readonly DependencyProperty CheckBoxStyleProperty =
            DependencyProperty.Register("CheckBoxStyle", typeof (Style),
              typeof (StudyFactorUserControl));

        /// <summary>
        /// Registered without metadata, so it defaults to false.
        /// </summary>
        public bool IsAllSelectedReturnNull
        {
            get { return (bool) GetValue(IsAllSelectedReturnNullProperty); }
            set { SetValue(IsAllSelectedReturnNullProperty, value); }
        }

        public static readonly DependencyProperty IsAllSelectedReturnNullProperty =
            DependencyProperty.Register("IsAllSelectedReturnNull", typeof (bool),
              typeof (StudyFactorUserControl));

        /// <summary>
        /// Defaults to Right when not set.
        /// </summary>
        public HorizontalAlignment FactorNameAlignment
        {
            get { return (HorizontalAlignment) GetValue(FactorNameAlignmentProperty); }
            set { SetValue(FactorNameAlignmentProperty, value); }
        }

        public static readonly DependencyProperty FactorNameAlignmentProperty =
            DependencyProperty.Register("FactorNameAlignment", typeof(HorizontalAlignment), typeof(StudyFactorUserControl), new PropertyMetadata(System.Windows.HorizontalAlignment.Right));

        public FontWeight FactorNameFontWeight
        {
            get { return (FontWeight)GetValue(FactorNameFontWeightProperty); }
            set { SetValue(FactorNameFontWeightProperty, value); }
        }

        public static readonly DependencyProperty FactorNameFontWeightProperty =
            DependencyProperty.Register("FactorNameFontWeight", typeof(FontWeight), typeof(StudyFactorUserControl), new PropertyMetadata(System.Windows.FontWeights.Normal));


        /// <summary>
        /// Defaults to Mutiple. In Single mode UpdateByList adds the IsSingle flag for every list
        /// except sections, and SetData chooses a default entry for any factor whose incoming list
        /// is empty.
        /// </summary>
        public SelectionModeEnum SelectionMode
        {
            get { return (SelectionModeEnum)GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }

        /// <summary>
        /// The callback runs only when the value actually changes, so setting Single when it is
        /// already Single does nothing.
        /// </summary>
        public static readonly DependencyProperty SelectionModeProperty =
            DependencyProperty.Register("SelectionMode", typeof(SelectionModeEnum), typeof(StudyFactorUserControl), new PropertyMetadata(SelectionModeEnum.Mutiple, PropertyChangedCallback));

        /// <summary>
        /// It acts only when the new mode is Single. It empties the chosen-factor list, puts every
        /// list back to its default checks, shows all five factor panels and hides the chosen area.
        /// Any selection made in multiple mode is lost.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject dependencyObject,
       DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var sfControl = dependencyObject as StudyFactorUserControl;

            if (sfControl != null)
            {
                // The null check covers the case where the property is set while _studyFactorVm is
                // null, for example after StudyFactorVm has been assigned null.
                if (sfControl.SelectionMode == SelectionModeEnum.Single && sfControl._studyFactorVm != null)
                {
                    sfControl._studyFactorVm.ChosedList.Clear();
                    sfControl.ResetData();

                    // These lines undo any panel that SetData collapsed when CollapseToChosedArea
                    // is true, so all factors can be picked again.
                    sfControl.SetFactorVisibility(FactorModel.SectionFactor, Visibility.Visible);
                    sfControl.SetFactorVisibility(FactorModel.GradeFactor, Visibility.Visible);
                    sfControl.SetFactorVisibility(FactorModel.TermFactor, Visibility.Visible);
                    sfControl.SetFactorVisibility(FactorModel.SubjectFactor, Visibility.Visible);
                    sfControl.SetFactorVisibility(FactorModel.ShareRangeFactor, Visibility.Visible);
                    sfControl.SetFactorVisibility(FactorModel.ChosedFactors, Visibility.Collapsed);
                }                   
            }
        }


        /// <summary>
        /// When true, SetData collapses each factor panel it fills, and ResetData empties
        /// ChosedList.
        /// </summary>
        public bool CollapseToChosedArea
        {
            get { return (bool)GetValue(CollapseToChosedAreaProperty); }
            set { SetValue(CollapseToChosedAreaProperty, value); }
        }

        public static readonly DependencyProperty CollapseToChosedAreaProperty =
            DependencyProperty.Register("CollapseToChosedArea", typeof(bool), typeof(StudyFactorUserControl), new PropertyMetadata(false));


        /// <summary>
        /// When false, ResetData and SetFactorVisibility leave the share-range list and its
        /// visibility alone.
        /// </summary>
        public bool HasShareRangeFactor
        {
            get { return (bool)GetValue(HasShareRangeFactorProperty); }
            set { SetValue(HasShareRangeFactorProperty, value); }
        }

        public static readonly DependencyProperty HasShareRangeFactorProperty =
            DependencyProperty.Register("HasShareRangeFactor", typeof(bool), typeof(StudyFactorUserControl), new PropertyMetadata(true));


        /// <summary>
        /// SetData reads this at its end. True removes the All share-range option and false removes
        /// the Private one.
        /// </summary>
        public bool HasShowOneSelf
        {
            get { return (bool)GetValue(HasShowOneSelfProperty); }
            set { SetValue(HasShowOneSelfProperty, value); }
        }

        public static readonly DependencyProperty HasShowOneSelfProperty =
            DependencyProperty.Register("HasShowOneSelf", typeof(bool), typeof(StudyFactorUserControl), new PropertyMetadata(true));

        /// <summary>
        /// When true, the first entry of the section, grade, term and subject lists is used as the
        /// "all" entry. When false, OnLoaded asks the view model to remove those entries.
        /// </summary>
        public bool HasAllOption
        {
            get { return (bool)GetValue(HasAllOptionProperty); }
            set { SetValue(HasAllOptionProperty, value); }
        }

        public static readonly DependencyProperty HasAllOptionProperty =
            DependencyProperty.Register("HasAllOption", typeof(bool), typeof(StudyFactorUserControl), new PropertyMetadata(true));
       
        /// <summary>
        /// Checked only in the preview mouse handler. It lets a checked grade be unchecked in
        /// single mode without an "all" option.
        /// </summary>
        public bool HasGradeChecked
        {
            get { return (bool) GetValue(HasGradeCheckedProperty); }
            set { SetValue(HasGradeCheckedProperty, value); }
        }

        public static readonly DependencyProperty HasGradeCheckedProperty =
            DependencyProperty.Register("HasGradeChecked", typeof (bool), typeof (StudyFactorUserControl), new PropertyMetadata(false));
        #endregion

        #region Method
        /// <summary>
        /// 获取当前在选择框中的选项信息列表
        /// </summary>
        /// <returns></returns>
        public StudyFactorChangedArgs GetOptions()
        {
            // Builds a new args object each time from the current IsChecked flags, so callers get
            // a snapshot of the selection.
            var args = new StudyFactorChangedArgs();

            // Sections are filtered on DictId but the value added is DictValue. Because of the
            // DictId filter, an "all" entry with a null DictId never adds a value.
            foreach (var item in _studyFactorVm.SectionList)
            {
                if (item != null && item.IsChecked && item.DictId != null)
                {
                    args.SectionsList.Add(item.DictValue);
                }
            }

            // A grade whose DictValue holds several comma-separated values is split. For "a,b"
            // named "N", GradeList gets "a" and "b" and GradeNameList gets "N" twice, so the two
            // lists stay the same length.
            foreach (var item in _studyFactorVm.GradeList)
            {
                if (item != null && item.IsChecked && item.DictValue != null)
                {
                    //拆分值
                    if (item.DictValue.Contains(','))
                    {
                        string[] items = item.DictValue.Split(',');
                        foreach (string it in items)
                        {
                            args.GradeList.Add(it);
                            args.GradeNameList.Add(item.DictName);
                        }
                    }
                    else
                    {
                        args.GradeList.Add(item.DictValue);
                        args.GradeNameList.Add(item.DictName);
                    }
                }
            }


            // Terms are added as they are, with no splitting. Entries with a null DictValue, such
            // as an "all" entry, are skipped.
            foreach (var item in _studyFactorVm.TermList)
            {
                if (item != null && item.IsChecked && item.DictValue != null)
                {
                    args.TermList.Add(item.DictValue);
                }
            }


            // Subjects follow the grade pattern. Each comma-separated id is added on its own and
            // the display name is repeated once for each id. SetData finds such ids again by
            // splitting entries in the same way.
            foreach (var item in _studyFactorVm.SubjectList)
            {
                if (item != null && item.IsChecked && item.DictId != null)
                {
                    //处理区域科目逗号拆分
                    if (item.DictValue.Contains(','))
                    {
                        string[] items = item.DictValue.Split(',');    
                        foreach (string it in items)
                        {
                            args.SubjectList.Add(it);//科目ID
                            args.SubjectNameList.Add(item.DictName);
                        }                    
                    }
                    else
                    {
                        args.SubjectList.Add(item.DictValue);//科目ID
                        args.SubjectNameList.Add(item.DictName);
                    }
                }
            }

            // Share ranges are filtered only on IsChecked, so a checked entry with a null
            // DictValue still adds a null.
            foreach (var item in _studyFactorVm.ShareRangeList)
            {
                if (item != null && item.IsChecked)
                {
                    args.ShareRangeList.Add(item.DictValue);
                }
            }

            return args;
        }
        /// <summary>
        /// 根据给定的值设置选项信息，设置选项是同名字典项的不同表现方式
        /// </summary>
        public void SetData(StudyFactorChangedArgs args)
        {
            // A null argument leaves the current selection unchanged. Any other argument first
            // resets every list to its default.
            if (args == null) return;
            // ResetData runs first so that values from an earlier selection do not stay checked
            // next to the new ones.
            ResetData();

            //学段不为空则设置（可能为空，空表示不点选任何项）
            if (args.SectionsList != null && args.SectionsList.Count > 0)
            {
                //设置数据前先消除“全部”的选中状态
                if (SelectionMode == SelectionModeEnum.Single)
                {
                    // In single mode every section is unchecked and its grades and subjects are
                    // removed before the requested sections are added back. In multiple mode only
                    // the "all" entry at index 0 is unchecked.
                    foreach (var item in _studyFactorVm.SectionList)
                    {
                        item.IsChecked = false;
                        _studyFactorVm.DelGradesBySection(item.DictId);
                        _studyFactorVm.DelSubjectsBySection(item.DictValue);
                    }
                }
                else if (HasAllOption)
                {
                    _studyFactorVm.SectionList[0].IsChecked = false;
                }

                foreach (var section in args.SectionsList)
                {
                    // Sections are matched on DictValue. Values not found in the list are skipped
                    // without error. Each match adds its grades (by DictId) and subjects (by
                    // DictValue) to the view model.
                    var dictInfoViewModel = _studyFactorVm.SectionList.FirstOrDefault(o => o.DictValue == section);

                    if (dictInfoViewModel != null)
                    {
                        dictInfoViewModel.IsChecked = true;

                        //设置学段后筛选符合条件的年级与科目
                        _studyFactorVm.AddGradesBySection(dictInfoViewModel.DictId);
                        _studyFactorVm.AddSubjectsBySection(dictInfoViewModel.DictValue);
                    }
                }

                // Collapses the section panel only when at least one section value was given.
                if (CollapseToChosedArea) SetFactorVisibility(FactorModel.SectionFactor, Visibility.Collapsed);
            }
            else
            {
                // With no sections given, the "all" entry is checked and grades and subjects are
                // filled with a null section, as UpdateByList also does when "all" is chosen.
                if (HasAllOption)
                {
                    if (_studyFactorVm.SectionList.Count > 0)
                    {
                        _studyFactorVm.SectionList[0].IsChecked = true;

                        //设置学段后筛选符合条件的年级与科目
                        _studyFactorVm.AddGradesBySection(null);
                        _studyFactorVm.AddSubjectsBySection(null);
                    }
                }
                else if (SelectionMode == SelectionModeEnum.Single)
                {
                    if (_studyFactorVm.SectionList.Count > 0)
                    {
                        // In single mode without an "all" option, an entry with an empty DictId at
                        // index 0 is taken to be the custom default and skipped, so the entry at
                        // index 1 is chosen.
                        if (string.IsNullOrEmpty(_studyFactorVm.SectionList[0].DictId))
                        {
                            _studyFactorVm.SectionList[1].IsChecked = true;

                            //设置学段后筛选符合条件的年级与科目
                            _studyFactorVm.AddGradesBySection(_studyFactorVm.SectionList[1].DictId);
                            _studyFactorVm.AddSubjectsBySection(_studyFactorVm.SectionList[1].DictValue);
                        }
                        else
                        {
                            _studyFactorVm.SectionList[0].IsChecked = true;

                            //设置学段后筛选符合条件的年级与科目
                            _studyFactorVm.AddGradesBySection(_studyFactorVm.SectionList[0].DictId);
                            _studyFactorVm.AddSubjectsBySection(_studyFactorVm.SectionList[0].DictValue);
                        }
                    }         
                }
            }

            //年级不为空则设置（可能为空，空表示不点选任何项）
            if (args.GradeList != null && args.GradeList.Count > 0)
            {
                //设置数据前先消除“全部”的选中状态
                if (SelectionMode == SelectionModeEnum.Single)
                {
                    // The same clearing rule as for sections, but grades have no lists that depend
                    // on them, so only IsChecked changes.
                    foreach (var item in _studyFactorVm.GradeList)
                    {
                        item.IsChecked = false;
                    }
                }
                else if (HasAllOption)
                {
                    _studyFactorVm.GradeList[0].IsChecked = false;
                }

                foreach (var grade in args.GradeList)
                {
                    // Grades are matched on the whole DictValue. A value split out by GetOptions,
                    // such as "a" from "a,b", finds no match here.
                    var dictInfoViewModel = _studyFactorVm.GradeList.FirstOrDefault(o => o.DictValue == grade);

                    if (dictInfoViewModel != null)
                    {
                        dictInfoViewModel.IsChecked = true;
                    }
                }
                // The grade panel collapses only when grades were given, so an empty grade list
                // leaves it visible with its default check.
                if (CollapseToChosedArea) SetFactorVisibility(FactorModel.GradeFactor, Visibility.Collapsed);
            }
            else
            {
                //单选置默认选项选中，2015年4月27日 默认自定义的选择项不需要单选状态,自定义默认选项值是空字符串
                if (SelectionMode == SelectionModeEnum.Single && HasAllOption == false)
                {
                    // The default check is applied only in single mode without an "all" option.
                    // With an "all" option, ResetData has already checked index 0.
                    if (_studyFactorVm.GradeList.Any())
                    {
                        if (string.IsNullOrEmpty(_studyFactorVm.GradeList[0].DictId))
                        {
                            _studyFactorVm.GradeList[1].IsChecked = true;
                        }
                        else
                        {
                            _studyFactorVm.GradeList[0].IsChecked = true;
                        }
                    }
                }
            }

            //学期不为空则设置（可能为空，空表示不点选任何项）
            if (args.TermList != null && args.TermList.Count > 0)
            {
                //设置数据前先消除“全部”的选中状态
                if (SelectionMode == SelectionModeEnum.Single)
                {
                    foreach (var item in _studyFactorVm.TermList)
                    {
                        item.IsChecked = false;
                    }
                }
                else if (HasAllOption)
                {
                    _studyFactorVm.TermList[0].IsChecked = false;
                }

                foreach (var term in args.TermList)
                {
                    // Terms are matched on the whole DictValue, just like grades.
                    var dictInfoViewModel = _studyFactorVm.TermList.FirstOrDefault(o => o.DictValue == term);

                    if (dictInfoViewModel != null)
                    {
                        dictInfoViewModel.IsChecked = true;
                    }
                }
                if (CollapseToChosedArea) SetFactorVisibility(FactorModel.TermFactor, Visibility.Collapsed);
            }
            else
            {
                //单选置默认选项选中，2015年4月27日 默认自定义的选择项不需要单选状态
                if (SelectionMode == SelectionModeEnum.Single && HasAllOption == false)
                {
                    if (_studyFactorVm.TermList.Any())
                    {
                        if (string.IsNullOrEmpty(_studyFactorVm.TermList[0].DictId))
                        {
                            _studyFactorVm.TermList[1].IsChecked = true;
                        }
                        else
                        {
                            _studyFactorVm.TermList[0].IsChecked = true;
                        }
                    }       
                }
            }

            //科目不为空则设置（可能为空，空表示不点选任何项）
            if (args.SubjectList != null && args.SubjectList.Count > 0)
            {
                //设置数据前先消除“全部”的选中状态
                if (SelectionMode == SelectionModeEnum.Single)
                {
                    foreach (var item in _studyFactorVm.SubjectList)
                    {
                        item.IsChecked = false;
                    }
                }
                else if (HasAllOption)
                {
                    _studyFactorVm.SubjectList[0].IsChecked = false;
                }

                // A null subject finds the first entry with a null DictValue. Any other value
                // finds the first entry whose comma-split DictValue contains it. So "b" finds the
                // entry "a,b", and ids split out by GetOptions round-trip.
                foreach (var subject in args.SubjectList)
                {
                    //处理逗号拆分问题
                    var dictInfoViewModel = subject != null
                        ? _studyFactorVm.SubjectList.FirstOrDefault(o => o.DictValue != null && o.DictValue.Split(',').Contains(subject))
                        : _studyFactorVm.SubjectList.FirstOrDefault(o => o.DictValue == null);

                    if (dictInfoViewModel != null)
                    {
                        dictInfoViewModel.IsChecked = true;
                    }
                }
                if (CollapseToChosedArea) SetFactorVisibility(FactorModel.SubjectFactor, Visibility.Collapsed);
            }
            else
            {
                //单选置默认选项选中，2015年4月27日 默认自定义的选择项不需要单选状态
                if (SelectionMode == SelectionModeEnum.Single && HasAllOption == false)
                {
                    if (_studyFactorVm.SubjectList.Any())
                    {
                        if (string.IsNullOrEmpty(_studyFactorVm.SubjectList[0].DictId))
                        {
                            _studyFactorVm.SubjectList[1].IsChecked = true;
                        }
                        else
                        {
                            _studyFactorVm.SubjectList[0].IsChecked = true;
                        }
                    }     
                }
            }

            // Share ranges have no default rule for empty input. When the list is empty, the state
            // set by ResetData is kept.
            if (args.ShareRangeList != null && args.ShareRangeList.Count > 0)
            {
                // Every share range is unchecked before the given values are checked, including
                // the entry that ResetData checked.
                foreach (var item in _studyFactorVm.ShareRangeList)
                {
                    item.IsChecked = false;
                }

                foreach (var share in args.ShareRangeList)
                {
                    var dictInfoViewModel = _studyFactorVm.ShareRangeList.FirstOrDefault(o => o.DictValue == share);

                    if (dictInfoViewModel != null)
                    {
                        dictInfoViewModel.IsChecked = true;
                    }
                }
                if (CollapseToChosedArea) SetFactorVisibility(FactorModel.ShareRangeFactor, Visibility.Collapsed);
            }

            //没有学生“自已”选项时，删除自已选项
            if (!HasShowOneSelf)
            {
                // Runs on every SetData call, even with empty args. Exactly one of the Private and
                // All share-range options is removed, depending on HasShowOneSelf.
                _studyFactorVm.DelShareRange(AddResourceShareingEnum.Private);
            }

            //有学生“自已”选项时，删除全部选项
            if (HasShowOneSelf)
            {
                _studyFactorVm.DelShareRange(AddResourceShareingEnum.All);
            }

        }

        /// <summary>
        /// 置默认选项选中
        /// </summary>
        public void ResetData()
        {
            // Sections are reset first because resetting them also removes the grades and subjects
            // they added, before those lists are reset.
            ResetModelData(FactorModel.SectionFactor);
            ResetModelData(FactorModel.GradeFactor);
            ResetModelData(FactorModel.TermFactor);
            ResetModelData(FactorModel.SubjectFactor);
            // Share range and chosen list are reset only when their feature is on. ResetModelData
            // checks both flags again.
            if (HasShareRangeFactor) ResetModelData(FactorModel.ShareRangeFactor);
            if (CollapseToChosedArea) ResetModelData(FactorModel.ChosedFactors);
        }

        public void SetFactorVisibility(FactorModel factor, Visibility visibility)
        {
            // Each FactorModel value sets one visibility property on the view model. Values not
            // handled by the switch change nothing.
            if (_studyFactorVm != null)
            {
                switch (factor)
                {
                    case FactorModel.ChosedFactors:
                        _studyFactorVm.ChosedVisibility = visibility;
                        break;
                    case FactorModel.SectionFactor:
                        _studyFactorVm.SectionVisibility = visibility;
                        break;
                    case FactorModel.GradeFactor:
                        _studyFactorVm.GradeVisibility = visibility;
                        break;
                    case FactorModel.TermFactor:
                        _studyFactorVm.TermVisibility = visibility;
                        break;
                    case FactorModel.SubjectFactor:
                        _studyFactorVm.SubjectVisibility = visibility;
                        break;
                    case FactorModel.ShareRangeFactor:
                        // With HasShareRangeFactor false the share-range panel keeps its current
                        // visibility, so this call cannot show it.
                        if (HasShareRangeFactor) _studyFactorVm.ShareRangeVisibility = visibility;
                        break;
                }
            }
        }
        /// <summary>
        /// 设置科目列表是否显示滚动条（垂直）
        /// </summary>
        /// <param name="visibility"></param>
        public void SetSubjectVerticalScrollBarVisibility(ScrollBarVisibility visibility)
        {
        }

        /// <summary>
        /// 获取检索项目集合
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<DictInfoViewModel> GetChosedFactors()
        {
            // Returns one summary entry per factor. DictName and DictValue are the comma-joined
            // names and values, and each entry is tagged with its FactorModel. Sections, grades,
            // terms and subjects always get an entry, and share range only when something is
            // checked.
            var chosedList = new ObservableCollection<DictInfoViewModel>();

            #region 学段检索项
            // chosedSectionItems keeps the checked sections so that the grade and subject
            // fallbacks below can be limited to them.
            var isSection = false;
            var sectionValue = string.Empty;
            var sectionName = string.Empty;

            var chosedSectionItems = new List<DictInfoViewModel>();

            // Two checked sections named "A" and "B" with values "1" and "2" give one entry with
            // name "A,B" and value "1,2".
            foreach (DictInfoViewModel sectionItem in _studyFactorVm.SectionList.Where(sectionItem => sectionItem != null && sectionItem.IsChecked && sectionItem.DictId != null))
            {
                sectionValue = string.IsNullOrEmpty(sectionValue) ? sectionItem.DictValue : sectionValue + "," + sectionItem.DictValue;
                sectionName = string.IsNullOrEmpty(sectionName) ? sectionItem.DictName : sectionName + "," + sectionItem.DictName;

                chosedSectionItems.Add(sectionItem);

                isSection = true;
            }

            // With no real section checked (for example only "all"), the entry lists every section
            // that has a DictId, so the result always names concrete sections.
            if (isSection)
            {
                chosedList.Add(new DictInfoViewModel(new DictInfo { dictName = sectionName, dictValue = sectionValue }, FactorModel.SectionFactor));
            }
            else
            {
                sectionName = string.Empty;
                sectionValue = string.Empty;

                foreach (
                    DictInfoViewModel sectionItem in
                        _studyFactorVm.SectionList.Where(sectionItem => sectionItem != null && sectionItem.DictId != null))
                {
                    sectionValue = string.IsNullOrEmpty(sectionValue) ? sectionItem.DictValue : sectionValue + "," + sectionItem.DictValue;
                    sectionName = string.IsNullOrEmpty(sectionName) ? sectionItem.DictName : sectionName + "," + sectionItem.DictName;
                }

                chosedList.Add(new DictInfoViewModel(new DictInfo { dictName = sectionName, dictValue = sectionValue }, FactorModel.SectionFactor));
            }
            #endregion

            #region 年级检索项
            // Grades use an isGrade flag instead of an empty-string test, so an empty first value
            // is still followed by a comma.
            var isGrade = false;
            var gradeValue = string.Empty;
            var gradeName = string.Empty;
            foreach (var item in _studyFactorVm.GradeList)
            {
                if (item != null && item.IsChecked && item.DictValue != null)
                {
                    gradeValue = isGrade ? gradeValue + "," + item.DictValue : item.DictValue;
                    gradeName = isGrade ? gradeName + "," + item.DictName : item.DictName;
                    isGrade = true;
                }
            }


            if (isGrade)
            {
                chosedList.Add(new DictInfoViewModel(new DictInfo { dictName = gradeName, dictValue = gradeValue }, FactorModel.GradeFactor));
            }
            else
            {
                gradeName = string.Empty;
                gradeValue = string.Empty;

                // With no grade checked, the grades come from the dictionary service instead of
                // the view model. They are entries of type "SCHOOL_SECTION" with a parent id, kept
                // only for the checked sections when there are any.
                var gradeList = new List<DictInfo>();
                //学段不为空，则获取部分年级
                if (isSection && chosedSectionItems.Any())
                {
                    foreach (DictInfoViewModel sectionItem in chosedSectionItems)
                    {
                        // One service query runs for each checked section, and each query keeps
                        // the entries whose parentDictId equals that section's DictId.
                        gradeList.AddRange(BusinessLaunchCommonFactory.GetInstance()
                                .GetDictionaryConstValueService()
                                .GetAllDictionary().Where(o => o.dictTypeId == "SCHOOL_SECTION" && o.parentDictId != null && o.parentDictId == sectionItem.DictId));
                    }
                }
                else
                {
                    gradeList = BusinessLaunchCommonFactory.GetInstance()
                            .GetDictionaryConstValueService()
                            .GetAllDictionary().Where(o => o.dictTypeId == "SCHOOL_SECTION" && o.parentDictId != null).ToList();
                }

                // Entries whose parentDictId is "0" are dropped, and the rest are ordered by
                // dictId as a string.
                var gradeList2 = gradeList.Where(items => items.parentDictId != "0").OrderBy(items => items.dictId);

                foreach (var dictInfo in gradeList2)
                {
                    gradeName = string.IsNullOrEmpty(gradeName) ? dictInfo.dictName : gradeName + "," + dictInfo.dictName;
                    gradeValue = string.IsNullOrEmpty(gradeValue) ? dictInfo.dictValue : gradeValue + "," + dictInfo.dictValue;
                }

                chosedList.Add(new DictInfoViewModel(new DictInfo { dictName = gradeName, dictValue = gradeValue }, FactorModel.GradeFactor));
            }
            #endregion

            #region 学期检索项
            // Terms with no check fall back to every term that has a DictId, in list order.
            var isTerm = false;
            var termValue = string.Empty;
            var termName = string.Empty;
            foreach (var termItem in _studyFactorVm.TermList.Where(termItem => termItem != null && termItem.IsChecked && termItem.DictValue != null))
            {
                termValue = isTerm ? termValue + "," + termItem.DictValue : termItem.DictValue;
                termName = isTerm ? termName + "," + termItem.DictName : termItem.DictName;
                isTerm = true;
            }

            if (isTerm)
            {
                chosedList.Add(new DictInfoViewModel(new DictInfo { dictName = termName, dictValue = termValue }, FactorModel.TermFactor));
            }
            else
            {
                termName = string.Empty;
                termValue = string.Empty;

                foreach (var termItem in _studyFactorVm.TermList.Where(termItem => termItem != null && termItem.DictId != null))
                {
                    termValue = string.IsNullOrEmpty(termValue) ? termItem.DictValue : termValue + "," + termItem.DictValue;
                    termName = string.IsNullOrEmpty(termName) ? termItem.DictName : termName + "," + termItem.DictName;
                }

                chosedList.Add(new DictInfoViewModel(new DictInfo { dictName = termName, dictValue = termValue }, FactorModel.TermFactor));
            }
            #endregion

            #region 科目检索项
            // The subject fallback reads the section-subject table from the service instead of the
            // view model's subject list.
            var isSubject = false;
            var subjectValue = string.Empty;
            var subjectName = string.Empty;

            foreach (var subjectItem in _studyFactorVm.SubjectList)
            {
                if (subjectItem != null && subjectItem.IsChecked && subjectItem.DictValue != null)
                {
                    subjectValue = string.IsNullOrEmpty(subjectValue) ? subjectItem.DictValue : subjectValue + "," + subjectItem.DictValue;
                    subjectName = string.IsNullOrEmpty(subjectName) ? subjectItem.DictName : subjectName + "," + subjectItem.DictName;
                    isSubject = true;
                }
            }

            if (isSubject)
            {
                chosedList.Add(new DictInfoViewModel(new DictInfo { dictName = subjectName, dictValue = subjectValue }, FactorModel.SubjectFactor));
            }
            else
            {
                subjectName = string.Empty;
                subjectValue = string.Empty;

                // With sections checked, each one must match a sectionId on its DictValue, because
                // First throws InvalidOperationException when nothing matches. With none checked,
                // every section's subjects are used.
                List<Section> sectionInfo;
                //学段不为空，则获取部分科目
                if (isSection && chosedSectionItems.Any())
                {
                    sectionInfo = new List<Section>();
                    foreach (DictInfoViewModel sectionItem in chosedSectionItems)
                    {
                        // 获取学科根据学段           
                        sectionInfo.Add(BusinessLaunchCommonFactory.GetInstance()
                                        .GetDictionaryConstValueService().GetAllSectionSubject().First(o => o.sectionId == sectionItem.DictValue));
                    }
                }
                else
                {
                    var allSections = BusinessLaunchCommonFactory.GetInstance()
                                    .GetDictionaryConstValueService().GetAllSectionSubject();
                    // A null result from the service leaves sectionInfo null. In that case the
                    // subject entry is added with empty name and value.
                    sectionInfo = allSections != null ? allSections.ToList() : null;
                }

                if (sectionInfo != null)
                {
                    foreach (Section section in sectionInfo)
                    {
                        if (section != null)
                        {
                            // Names and ids are joined in section order. A subject listed under
                            // two chosen sections appears twice.
                            foreach (SubjectInfo subject in section.subjectList)
                            {
                                if (subject != null)
                                {
                                    subjectName = string.IsNullOrEmpty(subjectName) ? subject.subjectName : subjectName + "," + subject.subjectName;
                                    subjectValue = string.IsNullOrEmpty(subjectValue) ? subject.subjectId : subjectValue + "," + subject.subjectId;
                                }
                            }
                        }
                    }
                }
                 chosedList.Add(new DictInfoViewModel(new DictInfo { dictName = subjectName, dictValue = subjectValue }, FactorModel.SubjectFactor));
            }
            #endregion

            #region 分享范围检索项
            // Share ranges have no fallback. When none is checked, no share-range entry is added,
            // so the list may hold four entries instead of five.
            var isShareRange = false;
            var shareRangeValue = string.Empty;
            var shareRangeName = string.Empty;
            foreach (var shareRangeItem in _studyFactorVm.ShareRangeList)
            {
                if (shareRangeItem != null && shareRangeItem.IsChecked)
                {
                    shareRangeValue = isShareRange ? shareRangeValue + "," + shareRangeItem.DictValue : shareRangeItem.DictValue;
                    shareRangeName = isShareRange ? shareRangeName + "," + shareRangeItem.DictName : shareRangeItem.DictName;
                    isShareRange = true;
                }
            }

            if (isShareRange)
            {
                chosedList.Add(new DictInfoViewModel(new DictInfo { dictName = shareRangeName, dictValue = shareRangeValue }, FactorModel.ShareRangeFactor));
            }
            #endregion
          
            return chosedList;
        }

        /// <summary>
        /// Checks only the entries with a null DictId (the "all" entries) in the section, grade,
        /// subject and term lists. It leaves share ranges alone.
        /// </summary>
        public void SetAllOptionSelected()
        {
            if (_studyFactorVm.SectionList != null && _studyFactorVm.SectionList.Count>0)
            {
                foreach (DictInfoViewModel item in _studyFactorVm.SectionList)
                {
                    item.IsChecked = (item.DictId == null);
                }

                // A temporary CheckBox tagged with the section "all" entry is passed to the click
                // handler, so the section logic runs as if the user had clicked it. Its IsChecked
                // is false by default, so the handler takes its removal branch before calling
                // UpdateOptions.
                var cb = new CheckBox();
                var secInfo = _studyFactorVm.SectionList.FirstOrDefault(o => o.DictId == null);
                if (secInfo != null)
                {
                    cb.Tag = secInfo;
                    // This call rebuilds grades and subjects and raises StudyFactorChanged. It
                    // comes before the grade and subject loops because the rebuild may replace
                    // those lists and so undo their checks.
                    ButtonBase_OnClick(cb, null);
                }
            }
           
            if (_studyFactorVm.GradeList != null && _studyFactorVm.GradeList.Count>0)
            {
                foreach (DictInfoViewModel item in _studyFactorVm.GradeList)
                {
                    item.IsChecked = (item.DictId == null);
                }              
            }

            if (_studyFactorVm.SubjectList != null && _studyFactorVm.SubjectList.Count>0)
            {
                foreach (DictInfoViewModel item in _studyFactorVm.SubjectList)
                {
                    item.IsChecked = (item.DictId == null);
                }     
            }

            if (_studyFactorVm.TermList != null && _studyFactorVm.TermList.Count>0)
            {
                foreach (DictInfoViewModel item in _studyFactorVm.TermList)
                {
                    item.IsChecked = (item.DictId == null);
                }    
            }
        }

        /// <summary>
        /// Runs after a section click has rebuilt the grade and subject lists, so that each list
        /// keeps a valid default check.
        /// </summary>
        private void CheckGradeAndSubject()
        {
            if (HasAllOption)
            {
                // With an "all" option, index 0 is checked only when nothing in the list is
                // checked, so the user's existing choices stay.
                if (_studyFactorVm.GradeList.Any() && _studyFactorVm.GradeList.All(o => !o.IsChecked))
                {
                    _studyFactorVm.GradeList[0].IsChecked = true;
                }

                if (_studyFactorVm.SubjectList.Any() && _studyFactorVm.SubjectList.All(o => !o.IsChecked))
                {
                    _studyFactorVm.SubjectList[0].IsChecked = true;
                }           
            }
            else
            {
                //排除无“全部”的默认“自定义内容“   数据不为空，但是自定义不为空和显示
                if (_studyFactorVm.GradeList != null && _studyFactorVm.GradeList.Any())
                {
                    // Without an "all" option, an entry at index 0 with an empty DictValue is
                    // removed from the rebuilt list. In single mode the new first entry is then
                    // checked.
                    if (string.IsNullOrEmpty(_studyFactorVm.GradeList[0].DictValue)) _studyFactorVm.GradeList.RemoveAt(0);

                    if (SelectionMode == SelectionModeEnum.Single && _studyFactorVm.GradeList.Any())
                    {                  
                        _studyFactorVm.GradeList[0].IsChecked = true;
                    }
                }

                    // 设置数据，只放设置科目集合
                if (_studyFactorVm.SubjectList != null && _studyFactorVm.SubjectList.Any())
                    {
                    // Subjects follow the same rule as grades. The Any check after RemoveAt keeps
                    // an emptied list from being indexed.
                    if (string.IsNullOrEmpty(_studyFactorVm.SubjectList[0].DictValue)) _studyFactorVm.SubjectList.RemoveAt(0);
                 
                    if (SelectionMode == SelectionModeEnum.Single && _studyFactorVm.SubjectList.Any())
                    {
                        _studyFactorVm.SubjectList[0].IsChecked = true;
                    }
                }               
            }
        }

        /// <summary>
        /// Unchecks every entry whose DictValue differs from factorValue. Entries that share the
        /// value, including the clicked one, keep their state.
        /// </summary>
        private void UnCheckOthers(ObservableCollection<DictInfoViewModel> listInfo, string factorValue)
        {
            foreach (DictInfoViewModel o in listInfo)
            {
                if (o.DictValue != factorValue)
                {
                    o.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Reads the list after the click has toggled IsChecked. It encodes the situation as
        /// FactorStateEnum flags and uses a switch on the combined value to decide how the rest of
        /// the list changes.
        /// </summary>
        private void UpdateByList(ObservableCollection<DictInfoViewModel> listInfo, string factorValue, bool bSection = false)
        {
            // The IsSection and IsSingle flags never occur together, because sections ignore
            // SelectionMode here.
            var fs = FactorStateEnum.Empty;

            if (bSection)
                fs |= FactorStateEnum.IsSection;
            else if (SelectionMode == SelectionModeEnum.Single)
                fs |= FactorStateEnum.IsSingle;

            if (HasAllOption)
                fs |= FactorStateEnum.HasAll;

            // A null or empty factorValue marks the click as one on the "all" entry.
            if (string.IsNullOrEmpty(factorValue))
                fs |= FactorStateEnum.IsAll;

            bool bCheck = false;
            int nCount = listInfo.Count;
            int nIndex = -1;
            // Finds the first entry whose DictValue equals factorValue and records its new checked
            // state and index. If nothing matches, nIndex stays -1 and IsCheck is not set.
            for (var i = 0; i < nCount; i++)
            {
                var o = listInfo[i];

                if (o == null)
                    continue;

                if (o.DictValue == factorValue)
                {
                    bCheck = listInfo[i].IsChecked;
                    nIndex = i;
                    break;
                }
            }

            if (bCheck)
                fs |= FactorStateEnum.IsCheck;

            // Any flag combination not listed below changes nothing, for example IsAll or IsCheck
            // without HasAll and without IsSection.
            switch (fs)
            {
                // These cases cover unchecking an entry with no follow-up, or clicking "all" while
                // it is unchecked. In them the other entries are left as they are.
                case FactorStateEnum.Empty:
                case FactorStateEnum.IsSection:
                case FactorStateEnum.HasAll | FactorStateEnum.IsAll:
                case FactorStateEnum.HasAll | FactorStateEnum.IsAll | FactorStateEnum.IsSection:
                case FactorStateEnum.IsSingle:
                case FactorStateEnum.HasAll | FactorStateEnum.IsAll | FactorStateEnum.IsSingle:
                    {
                        //do nothing

                        break;
                    }

                case FactorStateEnum.IsCheck:
                    {
                        break;
                    }

                // Multiple mode with an "all" option: checking a normal entry unchecks the "all"
                // entry at index 0.
                case FactorStateEnum.HasAll | FactorStateEnum.IsCheck:
                    {
                        listInfo[0].IsChecked = false;

                        break;
                    }

                // Checking "all", or checking any entry in single mode, unchecks every other
                // entry. In single mode this leaves one selection.
                case FactorStateEnum.HasAll | FactorStateEnum.IsAll | FactorStateEnum.IsCheck:
                case FactorStateEnum.IsCheck | FactorStateEnum.IsSingle:
                case FactorStateEnum.HasAll | FactorStateEnum.IsCheck | FactorStateEnum.IsSingle:
                case FactorStateEnum.HasAll | FactorStateEnum.IsAll | FactorStateEnum.IsCheck | FactorStateEnum.IsSingle:
                    {
                        UnCheckOthers(listInfo, factorValue);

                        break;
                    }

                // Multiple mode: after an entry is unchecked, the entries after index 0 are
                // counted. If none is still checked, "all" is checked again so the list is never
                // empty.
                case FactorStateEnum.HasAll:
                    {
                        int nIsCheck = 0;
                        for (var i = HasAllOption ? 1 : 0; i < nCount; i++)
                        {
                            if (listInfo[i].IsChecked)
                                nIsCheck++;
                        }
                        if (nIsCheck == 0)
                        {
                            listInfo[0].IsChecked = true;
                        }
                        break;
                    }

                // Single mode with an "all" option: unchecking the only selection falls back to
                // "all".
                case FactorStateEnum.HasAll | FactorStateEnum.IsSingle:
                    {
                        listInfo[0].IsChecked = true;

                        break;
                    }

                // Section "all" checked: all other sections are unchecked, and grades and subjects
                // are rebuilt for every section (null section). The lists are set to null first so
                // the add calls start from empty.
                case FactorStateEnum.IsSection | FactorStateEnum.HasAll | FactorStateEnum.IsAll | FactorStateEnum.IsCheck:
                    {
                        UnCheckOthers(listInfo, null);
                        _studyFactorVm.GradeList = null;
                        _studyFactorVm.SubjectList = null;
                        _studyFactorVm.AddGradesBySection(null);
                        _studyFactorVm.AddSubjectsBySection(null);
                        break;
                    }

                // A section was unchecked: "all" is checked and grades and subjects are rebuilt
                // for every section. Other checked sections are not unchecked here.
                case FactorStateEnum.IsSection | FactorStateEnum.HasAll:
                    {
                        listInfo[0].IsChecked = true;
                        _studyFactorVm.GradeList = null;
                        _studyFactorVm.SubjectList = null;
                        _studyFactorVm.AddGradesBySection(null);
                        _studyFactorVm.AddSubjectsBySection(null);

                        break;
                    }

                // A real section was checked, so it becomes the only checked section and grades
                // and subjects are rebuilt just for it. nIndex is valid here because IsCheck is
                // set only when a match was found.
                case FactorStateEnum.IsSection | FactorStateEnum.IsCheck:
                case FactorStateEnum.IsSection | FactorStateEnum.HasAll | FactorStateEnum.IsCheck:
                    {
                        UnCheckOthers(listInfo, factorValue);
                        _studyFactorVm.GradeList = null;
                        _studyFactorVm.SubjectList = null;
                        _studyFactorVm.AddGradesBySection(listInfo[nIndex].DictId);
                        _studyFactorVm.AddSubjectsBySection(listInfo[nIndex].DictValue);

                        break;
                    }
            }
        }

        /// <summary>
        /// Share ranges act like radio buttons. If the clicked entry is checked, every other entry
        /// is unchecked. An unchecked or unknown value changes nothing.
        /// </summary>
        private void UpdateShareRangeList(string factorValue)
        {
            var selected = _studyFactorVm.ShareRangeList.FirstOrDefault(o => o.DictValue == factorValue);

            if (selected != null)
            {
                if (selected.IsChecked)
                {
                    foreach (var item in _studyFactorVm.ShareRangeList)
                    {
                        if (item.DictValue != factorValue) item.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Central handler for every user change. It adjusts the list of the clicked factor, then
        /// always reports the full selection by raising StudyFactorChanged.
        /// </summary>
        private void UpdateOptions(FactorModel factorModel, string factorId)
        {
            if (StudyFactorChangedEvent != null)
            {
                switch (factorModel)
                {
                    case FactorModel.SectionFactor:
                        // Sections pass bSection true so that UpdateByList rebuilds grades and
                        // subjects. CheckGradeAndSubject must run after that to restore the
                        // default checks in the rebuilt lists.
                        UpdateByList(_studyFactorVm.SectionList, factorId, true);
                        CheckGradeAndSubject();
                        break;
                    case FactorModel.GradeFactor:
                        UpdateByList(_studyFactorVm.GradeList, factorId);
                        break;
                    case FactorModel.TermFactor:
                        UpdateByList(_studyFactorVm.TermList, factorId);
                        break;
                    case FactorModel.SubjectFactor:
                        UpdateByList(_studyFactorVm.SubjectList, factorId);
                        break;
                    case FactorModel.ShareRangeFactor:
                        UpdateShareRangeList(factorId);   
                        break;
                }

                // The event carries GetOptions output, which splits comma-separated grades and
                // subjects, not the joined form from GetChosedFactors.
                StudyFactorChangedArgs args = GetOptions();

                var eventArgs = new RoutedPropertyChangedEventArgs<StudyFactorChangedArgs>(null, args, StudyFactorChangedEvent);
                RaiseEvent(eventArgs);
            }
        }

        /// <summary>
        /// Puts one factor back to its default: nothing checked, or only index 0 checked when
        /// HasAllOption is true. Share range always checks index 0, and the chosen list is emptied.
        /// </summary>
        private void ResetModelData(FactorModel factorModel)
        {
            switch (factorModel)
            {
                case FactorModel.SectionFactor:
                    // Each section's grades and subjects are removed as it is unchecked, so after
                    // this loop grades and subjects hold only what other code adds later.
                    foreach (var item in _studyFactorVm.SectionList)
                    {
                        item.IsChecked = false;
                        _studyFactorVm.DelGradesBySection(item.DictId);
                        _studyFactorVm.DelSubjectsBySection(item.DictValue);
                    }

                    if (HasAllOption)
                    {
                        _studyFactorVm.SectionList[0].IsChecked = true;
                    }

                    break;
                case FactorModel.GradeFactor:
                    foreach (var item in _studyFactorVm.GradeList)
                    {
                        item.IsChecked = false;
                    }

                    if (HasAllOption)
                    {
                        _studyFactorVm.GradeList[0].IsChecked = true;
                    }
                    break;
                case FactorModel.TermFactor:
                    foreach (var item in _studyFactorVm.TermList)
                    {
                        item.IsChecked = false;
                    }

                    if (HasAllOption)
                    {
                        _studyFactorVm.TermList[0].IsChecked = true;
                    }
                    break;
                case FactorModel.SubjectFactor:
                    foreach (var item in _studyFactorVm.SubjectList)
                    {
                        item.IsChecked = false;
                    }

                    if (HasAllOption)
                    {
                        _studyFactorVm.SubjectList[0].IsChecked = true;
                    }
                    break;
                case FactorModel.ShareRangeFactor:
                    // These early returns leave the share-range list and the chosen list untouched
                    // when their feature is off, even if ResetModelData is called directly.
                    if (!HasShareRangeFactor) return;

                    foreach (var item in _studyFactorVm.ShareRangeList)
                    {
                        item.IsChecked = false;
                    }

                    _studyFactorVm.ShareRangeList[0].IsChecked = true;
                    break;
                case FactorModel.ChosedFactors:
                    if (!CollapseToChosedArea) return;
                    _studyFactorVm.ChosedList.Clear();
                    break;
            }
        }
        #endregion

        #region Event Handler

        /// <summary>
        /// Removal waits until Loaded, so HasAllOption set in XAML has its value. Code that runs
        /// before Loaded sees the lists as the view model built them.
        /// </summary>
        private void StudyFactorUserControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (!HasAllOption)
            {
                // 不含有全部选项
                _studyFactorVm.RemoveAllOption();
            }
        }

        /// <summary>
        /// Handles clicks on the factor checkboxes, which carry their DictInfoViewModel in Tag. A
        /// sender that is not a CheckBox, or a tag of another type, is ignored.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {      
                var cb = sender as CheckBox;
            
                if (cb != null)
                {
                    var dictInfo = cb.Tag as DictInfoViewModel;
                    if (dictInfo != null)
                    {                 
                        
                        // A section click first adds or removes its grades and subjects, based on
                        // the checkbox state after the click. UpdateByList may then rebuild those
                        // lists completely.
                        if (dictInfo.FactorModelType == FactorModel.SectionFactor)
                        {
                            if (cb.IsChecked != null)
                            {
                                if (cb.IsChecked.Value)
                                {
                                    
                                    _studyFactorVm.AddGradesBySection(dictInfo.DictId);
                                    _studyFactorVm.AddSubjectsBySection(dictInfo.DictValue);
                                }
                                else
                                {
                                    _studyFactorVm.DelGradesBySection(dictInfo.DictId);
                                    _studyFactorVm.DelSubjectsBySection(dictInfo.DictValue);                              
                                }
                            }
                            
                        }
                        // The clicked value, not the id, is passed on. UpdateByList finds the
                        // entry by DictValue and uses null or empty as the sign of "all".
                        UpdateOptions(dictInfo.FactorModelType, dictInfo.DictValue);
                   }
                }           
        }

        /// <summary>
        /// Runs before the click toggles the checkbox. Setting Handled to true stops the toggle,
        /// and so also stops ButtonBase_OnClick from running for that press.
        /// </summary>
        private void ToggleButton_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var checkedBox = sender as CheckBox;

            if (checkedBox != null)
            {
                var dictInfoViewModel = checkedBox.Tag as DictInfoViewModel;
                // A checked entry with a null DictValue ("all") cannot be unchecked by clicking
                // it. It is cleared only when another entry is checked.
                if (dictInfoViewModel != null && (dictInfoViewModel.DictValue == null && dictInfoViewModel.IsChecked))
                {
                    e.Handled = true;
                }

                //关键资源?--在所有学生都不允许被取消选择
                if (dictInfoViewModel != null && dictInfoViewModel.FactorModelType == FactorModel.ShareRangeFactor && dictInfoViewModel.IsChecked)
                {
                    // A checked share range cannot be unchecked by clicking it, so one share range
                    // always stays selected.
                    e.Handled = true;
                }

                //不含有全部的单选时，点击已经选中的则取消
                if (dictInfoViewModel != null && (!HasAllOption && (SelectionMode == SelectionModeEnum.Single) && (dictInfoViewModel.IsChecked)))
                {
                    // Single mode without "all": clicking the checked entry is blocked, except for
                    // grades when HasGradeChecked is true. This branch runs last, so setting
                    // Handled false can override a block set above for the same grade.
                    if (HasGradeChecked && dictInfoViewModel.FactorModelType == FactorModel.GradeFactor)
                    {
                        // 年级允许被取消
                        e.Handled = false;
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }

            }
        }

        /// <summary>
        /// Share-range radio buttons send their Tag value to UpdateOptions, which unchecks the
        /// other ranges and raises StudyFactorChanged.
        /// </summary>
        private void ShareRangeRadioButton_Click(object sender, RoutedEventArgs e)
        {
            var rb = sender as RadioButton;
            if(rb!=null)
            {
                var dictInfo = rb.Tag as DictInfoViewModel;
                if (dictInfo != null)
                {
                    UpdateOptions(FactorModel.ShareRangeFactor, dictInfo.DictValue);
                }
            }
        }

        #endregion
    
    }
}
