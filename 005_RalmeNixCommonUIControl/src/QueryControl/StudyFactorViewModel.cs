/*
 * Holds the selectable filter options of a study query (school sections, subjects, grades, terms
 * and share ranges) as observable lists of DictInfoViewModel entries for a WPF view to bind to.
 * The constructor fills sections, terms and share ranges from the dictionary service. Subjects and
 * grades start with only an "All" entry and are filled or trimmed one section at a time by the
 * Add...BySection and Del...BySection methods. Same-named subjects or grades from different
 * sections are merged into one entry holding comma-joined ids, and removal peels ids off that
 * string again. RemoveAllOption drops the "All" entries, and the shared _bHasAll flag keeps later
 * subject and grade rebuilds without them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using AddinService.EventArgs.CommonUIControl;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel;
using RalmeNix.JsonModel.Dimension.GetSubjectList;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Other.GetDictItemList;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.LaunchMVVM.Model;
using MelroRex.LaunchUtils;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using Log = MelroRex.LaunchUtils.Log;
using Section = RalmeNix.JsonModel.Dimension.GetSubjectList.Section;

namespace RalmeNix.CommonUIControl.QueryControl
{
    /// <summary>
    /// Derives from ModelBase, which supplies the RaisePropertyChanged used by every setter below.
    /// </summary>
    public class StudyFactorViewModel : ModelBase
    {
        private ObservableCollection<DictInfoViewModel> _sectionList;

        private ObservableCollection<DictInfoViewModel> _subjectList;

        private ObservableCollection<DictInfoViewModel> _gradeList;

        private ObservableCollection<DictInfoViewModel> _termList;

        private ObservableCollection<DictInfoViewModel> _shareRangeList;

        private ObservableCollection<DictInfoViewModel> _chosedList;

        /// <summary>
        /// The chosen-items area starts collapsed, while every factor row starts visible.
        /// </summary>
        private Visibility _chosedVisibility = Visibility.Collapsed;
        private Visibility _sectionVisibility = Visibility.Visible;
        private Visibility _gradeVisibility = Visibility.Visible;
        private Visibility _termVisibility = Visibility.Visible;
        private Visibility _subjectVisibility = Visibility.Visible;
        private Visibility _shareRangeVisibility = Visibility.Visible;

        /// <summary>
        /// Each of these four "All" entries carries no DictInfo and the EmptyFactor model, and is
        /// checked and disabled. It is reused as the first item whenever its list is created or
        /// rebuilt with the All option on.
        /// </summary>
        private readonly DictInfoViewModel _defaultSection = new DictInfoViewModel(null, FactorModel.EmptyFactor)
                                                                 { DictName = LanguageKeys.GlobalLanguage_All, FactorModelType = FactorModel.SectionFactor, IsEnabled = false, IsChecked  = true};
        private readonly DictInfoViewModel _defaultSubject = new DictInfoViewModel(null, FactorModel.EmptyFactor)
                                                                 { DictName = LanguageKeys.GlobalLanguage_All, FactorModelType = FactorModel.SubjectFactor, IsEnabled = false, IsChecked = true };
        private readonly DictInfoViewModel _defaultGrade = new DictInfoViewModel(null, FactorModel.EmptyFactor)
                                                               { DictName = LanguageKeys.GlobalLanguage_All, FactorModelType = FactorModel.GradeFactor, IsEnabled = false, IsChecked = true };
        private readonly DictInfoViewModel _defaultTerm = new DictInfoViewModel(null, FactorModel.EmptyFactor)
                                                             { DictName = LanguageKeys.GlobalLanguage_All, FactorModelType = FactorModel.TermFactor, IsEnabled = false, IsChecked = true };

        
        /// <summary>
        /// Set to false only by RemoveAllOption. While it is true, the subject and grade lists are
        /// rebuilt with their default All entry on an empty section id. InitTerm takes its own
        /// parameter instead of reading this flag.
        /// </summary>
        private bool _bHasAll = true;


        public StudyFactorViewModel()
        {
            InitData();
        }

        /// <summary>
        /// Unlike the other visibility setters, this one raises PropertyChanged even when the value
        /// is unchanged.
        /// </summary>
        public Visibility ChosedVisibility
        {
            get { return _chosedVisibility; }
            set
            {
                _chosedVisibility = value;
                RaisePropertyChanged("ChosedVisibility");
            }
        }

        /// <summary>
        /// The setter returns early on an equal value, so no PropertyChanged is raised; the four
        /// setters below follow the same rule.
        /// </summary>
        public Visibility SectionVisibility
        {
            get { return _sectionVisibility; }
            set
            {
                if(value ==_sectionVisibility) return;

                _sectionVisibility = value;
                RaisePropertyChanged("SectionVisibility");
            }
        }

        public Visibility GradeVisibility
        {
            get { return _gradeVisibility; }
            set
            {
                if (value == _gradeVisibility) return;

                _gradeVisibility = value;
                RaisePropertyChanged("GradeVisibility");
            }
        }
        public Visibility TermVisibility
        {
            get { return _termVisibility; }
            set
            {
                if (value == _termVisibility) return;

                _termVisibility = value;
                RaisePropertyChanged("TermVisibility");
            }
        }

        public Visibility SubjectVisibility
        {
            get { return _subjectVisibility; }
            set
            {
                if (value == _subjectVisibility) return;

                _subjectVisibility = value;
                RaisePropertyChanged("SubjectVisibility");
            }
        }

        public Visibility ShareRangeVisibility
        {
            get { return _shareRangeVisibility; }
            set
            {
                if (value == _shareRangeVisibility) return;

                _shareRangeVisibility = value;
                RaisePropertyChanged("ShareRangeVisibility");
            }
        }
        
        /// <summary>
        /// Created on first read with the All entry, so the sections appended in InitData follow
        /// it. The setter swaps the whole collection and raises PropertyChanged so bound views
        /// rebind; the Add and Del methods use the setters to reset a list.
        /// </summary>
        public ObservableCollection<DictInfoViewModel> SectionList
        {
            get
            {
                return _sectionList ?? (_sectionList = new ObservableCollection<DictInfoViewModel> { _defaultSection });
            }
            set
            {
                _sectionList = value;
                RaisePropertyChanged("SectionList");
            }
        }

        public ObservableCollection<DictInfoViewModel> SubjectList
        {
            get
            {
                return _subjectList ?? (_subjectList = new ObservableCollection<DictInfoViewModel> { _defaultSubject });
            }
            set
            {
                _subjectList = value;
                RaisePropertyChanged("SubjectList");
            }
        }

        public ObservableCollection<DictInfoViewModel> GradeList
        {
            get
            {
                return _gradeList ?? (_gradeList = new ObservableCollection<DictInfoViewModel> { _defaultGrade });
            }
            set
            {
                _gradeList = value;
                RaisePropertyChanged("GradeList");
            }
        }

        public ObservableCollection<DictInfoViewModel> TermList
        {
            get
            {
                return _termList ?? (_termList = new ObservableCollection<DictInfoViewModel> { _defaultTerm });
            }
            set
            {
                _termList = value;
                RaisePropertyChanged("TermList");
            }
        }

        /// <summary>
        /// Starts empty; InitShareRange fills it, including its own All entry.
        /// </summary>
        public ObservableCollection<DictInfoViewModel> ShareRangeList
        {
            get
            {
                return _shareRangeList ?? (_shareRangeList = new ObservableCollection<DictInfoViewModel>());
            }
            set
            {
                _shareRangeList = value;
                RaisePropertyChanged("ShareRangeList");
            }
        }

        /// <summary>
        /// Created empty on first read; nothing in this class adds to it.
        /// </summary>
        public ObservableCollection<DictInfoViewModel> ChosedList
        {
            get
            {
                return _chosedList ?? (_chosedList = new ObservableCollection<DictInfoViewModel>());
            }
            set
            {
                _chosedList = value;
                RaisePropertyChanged("ChosedList");
            }
        }

        /// <summary>
        /// Merges one section's subjects into SubjectList by display name. A name not yet listed
        /// gets a new entry whose id and value are the subject id. A listed name gets the id
        /// appended to its comma-joined DictValue. Example: with "s1" listed, the same name under
        /// another section with id "s2" turns DictValue into "s1,s2", and adding "s2" again leaves
        /// it unchanged. A null section is ignored.
        /// </summary>
        private void AddSectionSubjectToList(Section section)
        {
            if (section != null)
            {
                //加其下属的学科
                foreach (var subject in section.subjectList)
                {
                    // Matching is by DictName, so same-named subjects from different sections
                    // share one entry.
                    var subjectEntry = SubjectList.FirstOrDefault(item => item.DictName == subject.subjectName);
                    if (subjectEntry != null)
                    {
                        // The joined string is split, so only an id already in the list counts as
                        // present and is not appended.
                        if (subjectEntry.DictValue.Split(',').Contains(subject.subjectId))
                            continue;
                        subjectEntry.DictValue = subjectEntry.DictValue + "," + subject.subjectId;
                    }
                    else
                        SubjectList.Add(new DictInfoViewModel(new DictInfo() { dictId = subject.subjectId, dictValue = subject.subjectId, dictName = subject.subjectName }, FactorModel.SubjectFactor));
                }
            }
        }

        /// <summary>
        /// An empty or null section id resets SubjectList (with the All entry when _bHasAll is set)
        /// and merges the subjects of every section. Any other id merges only that section's
        /// subjects into the current list and leaves existing entries in place. An unknown id
        /// changes nothing.
        /// </summary>
        public void AddSubjectsBySection(string sectionValue)
        {
            if (string.IsNullOrEmpty(sectionValue))
            {
                SubjectList = _bHasAll ? new ObservableCollection<DictInfoViewModel> { _defaultSubject } : new ObservableCollection<DictInfoViewModel>();

                Section[] sections = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllSectionSubject();
                foreach (var section in sections)
                {
                    AddSectionSubjectToList(section);
                }
            }
            else
            {
                //查找不到学段
                if (BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllSectionSubject().All(o => o.sectionId != sectionValue))
                    return;
                // The existence check above is what keeps First from throwing for an id that is
                // not found.
                var section = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllSectionSubject().First(o => o.sectionId == sectionValue);
                AddSectionSubjectToList(section);
            }
        }

        /// <summary>
        /// Reverses AddSubjectsBySection. An empty or null section id resets SubjectList to just
        /// the All entry, or to empty when _bHasAll is false. Any other id strips that section's
        /// subject ids from the merged entries.
        /// </summary>
        public void DelSubjectsBySection(string sectionValue)
        {
            if (string.IsNullOrEmpty(sectionValue))
            {
                SubjectList = _bHasAll ? new ObservableCollection<DictInfoViewModel> { _defaultSubject } : new ObservableCollection<DictInfoViewModel>();
            }
            else
            {
                // A list of zero or one entry is left untouched, whether that entry is the All
                // entry or a subject.
                if (SubjectList.Count < 2)
                {
                    return;
                }
                //查找不到学段
                if (BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllSectionSubject().All(o => o.sectionId != sectionValue))
                    return;
                var section = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllSectionSubject().First(o => o.sectionId == sectionValue);

                foreach (var subject in section.subjectList)
                {
                    var subjectEntry = SubjectList.FirstOrDefault(item => item.DictName == subject.subjectName);
                    if (subjectEntry != null)
                    {
                        var idArr = subjectEntry.DictValue.Split(',');
                        // An entry whose DictValue holds a single id is removed outright rather
                        // than trimmed.
                        if (idArr.Count() <= 1)
                        {
                            SubjectList.Remove(subjectEntry);
                            continue;
                        }

                        // Rejoins the remaining ids with commas, seeding the fold with an empty
                        // string so no leading comma appears. Example: "s1,s2,s3" minus s2 gives
                        // "s1,s3".
                        var newValue = idArr.Where(str => str != subject.subjectId).Aggregate("", (current, str) => string.IsNullOrEmpty(current) ? str : current + "," + str);
                        subjectEntry.DictValue = newValue;
                    }
                }
            }
        }

        /// <summary>
        /// Merges grade dictionary items into GradeList by display name after sorting them. A new
        /// name gets its own entry. For a listed name with an equal DictValue, only the dictId is
        /// appended to the entry's comma-joined DictId. When the entry's DictValue does not contain
        /// the grade's value as a substring, both the value and the id are appended. A listed name
        /// whose DictValue contains the value without equalling it falls through and is added as a
        /// separate entry. Null or empty input does nothing.
        /// </summary>
        private void AddGradesToList(List<DictInfo> listGrades)
        {
            if (listGrades == null || !listGrades.Any())
                return;

            // Sorts the passed list in place by parent section id and then by sortNo, both
            // compared ordinally, so grades come out grouped by section. Because sortNo is
            // compared as a string, "10" sorts before "9".
            listGrades.Sort((a, b) =>
            {
                if (a.parentDictId != b.parentDictId)
                {
                    return string.CompareOrdinal(a.parentDictId, b.parentDictId);
                }
                return string.CompareOrdinal(a.sortNo, b.sortNo);
            });
            foreach (var grade in listGrades)
            {
                var gradeEntry = GradeList.FirstOrDefault(o => o.DictName == grade.dictName);
                if (gradeEntry != null)
                {
                    if (gradeEntry.DictValue == grade.dictValue)
                    {
                        // The id is not appended when the entry has no DictId at all, and an id
                        // already in the split list is not repeated.
                        if (gradeEntry.DictId != null && !gradeEntry.DictId.Split(',').Contains(grade.dictId))
                            gradeEntry.DictId = gradeEntry.DictId + "," + grade.dictId;
                        continue;
                    }
                    else if (!gradeEntry.DictValue.Contains(grade.dictValue))
                    {
                        gradeEntry.DictValue = gradeEntry.DictValue + "," + grade.dictValue;
                        if (gradeEntry.DictId != null && !gradeEntry.DictId.Split(',').Contains(grade.dictId))
                            gradeEntry.DictId = gradeEntry.DictId + "," + grade.dictId;
                        continue;
                    }
                }
                GradeList.Add(new DictInfoViewModel(grade, FactorModel.GradeFactor));
            }
        }

        /// <summary>
        /// Follows the same pattern as AddSubjectsBySection. An empty or null id rebuilds GradeList
        /// from every grade, and any other id merges that section's grades into the current list.
        /// Grades are SCHOOL_SECTION dictionary items whose parentDictId names their section.
        /// </summary>
        public void AddGradesBySection(string sectionId)
        {
            if (string.IsNullOrEmpty(sectionId))
            {
                GradeList = _bHasAll ? new ObservableCollection<DictInfoViewModel> { _defaultGrade } : new ObservableCollection<DictInfoViewModel>();
                // Items with parentDictId "0" are the ones InitData loads as sections, so
                // excluding them leaves only grades.
                var allGrades =
                    BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(
                                                 o => o.dictTypeId == "SCHOOL_SECTION" && o.parentDictId != null && o.parentDictId != "0").ToList();
                AddGradesToList(allGrades);
            }
            else
            {
                // An unknown section id yields an empty list, which AddGradesToList ignores.
                List<DictInfo> grades =
                BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(
                                             o => o.dictTypeId == "SCHOOL_SECTION" && o.parentDictId != null && o.parentDictId == sectionId).ToList();

                AddGradesToList(grades);
            }
        }

        /// <summary>
        /// Unlike the subject removal, grades are matched and trimmed by DictId rather than
        /// DictValue, and the match is on the ids of the joined id string.
        /// </summary>
        public void DelGradesBySection(string sectionId)
        {
            // An empty or null id resets GradeList instead of removing grades one by one.
            if (string.IsNullOrEmpty(sectionId))
            {
                GradeList = _bHasAll ? new ObservableCollection<DictInfoViewModel> { _defaultGrade } : new ObservableCollection<DictInfoViewModel>();
            }
            else
            {
                if (GradeList.Count < 2)
                    return;
                var grades =
                    BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(
                        o => o.dictTypeId == "SCHOOL_SECTION" && o.parentDictId != null && o.parentDictId == sectionId);
                foreach (var grade in grades)
                {
                    // Takes the first entry whose split DictId contains this grade's id, so a
                    // merged entry is found through any of its ids.
                    var gradeEntry = GradeList.FirstOrDefault(o => o.DictId != null && o.DictId.Split(',').Contains(grade.dictId));
                    if (gradeEntry != null)
                    {
                        var idArr = gradeEntry.DictId.Split(',');
                        // Only DictId is trimmed; the entry's comma-joined DictValue keeps the
                        // removed grade's value.
                        if (idArr.Count() > 1)
                        {
                            var newId = idArr.Where(str => str != grade.dictId).Aggregate("", (current, str) => string.IsNullOrEmpty(current) ? str : current + "," + str);
                            gradeEntry.DictId = newId;
                        }
                        else
                        {
                            GradeList.Remove(gradeEntry);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes one share-range entry. None stands for the All entry, which is found by its null
        /// DictValue and removed within that branch. Any other value is matched against each
        /// entry's DictValue in the enum's string form. When nothing matches, the list is
        /// unchanged.
        /// </summary>
        public void DelShareRange(AddResourceShareingEnum shareRangeId)
        {
            DictInfoViewModel shareRangeObj = null;
            if (shareRangeId == AddResourceShareingEnum.None)
            {
                var allEntry = ShareRangeList.FirstOrDefault(o => o.DictValue == null);
                if (allEntry != null)
                {
                    ShareRangeList.Remove(allEntry);
                }
            }
            else
            {
                foreach (var d in ShareRangeList)
                {
                    if (d.DictValue == shareRangeId.EnumToString())
                    {
                        shareRangeObj = d;
                        break;
                    }
                }
            }

            if (shareRangeObj != null)
            {
                ShareRangeList.Remove(shareRangeObj);
            }
        }
        
        /// <summary>
        /// Rebuilds TermList from TERM dictionary items, preceded by the All entry when bHasAll is
        /// true. A term is marked checked when its dictValue appears in factors.TermList. With
        /// factors null, as InitData calls it, no term is marked checked here.
        /// </summary>
        private void InitTerm(StudyFactorChangedArgs factors = null, bool bHasAll = true)
        {
            TermList = bHasAll ? new ObservableCollection<DictInfoViewModel> { _defaultTerm } : new ObservableCollection<DictInfoViewModel>();
            var terms = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(o => o.dictTypeId == "TERM");
            foreach (var term in terms)
            {
                if (factors != null && factors.TermList.Any(o => o == term.dictValue))
                {
                    TermList.Add(new DictInfoViewModel(term, FactorModel.TermFactor) { IsChecked = true });
                }
                else
                {
                    TermList.Add(new DictInfoViewModel(term, FactorModel.TermFactor));
                }
            }
        }


        /// <summary>
        /// Rebuilds ShareRangeList in a fixed order: All (with no dictValue, which RemoveAllOption
        /// and DelShareRange rely on), then Personal, then School and District depending on the
        /// logged-in user. Every entry added here starts checked. Without a user or an orgType,
        /// only All and Personal are listed.
        /// </summary>
        private void InitShareRange()
        {
            ShareRangeList.Clear();
            ShareRangeList.Add(new DictInfoViewModel(new DictInfo() { dictName = LanguageKeys.GlobalLanguage_All }, FactorModel.ShareRangeFactor) { IsChecked = true });

            ShareRangeList.Add(new DictInfoViewModel(new DictInfo() { dictName = LanguageKeys.GlobalLanguage_Personal, dictValue = AddResourceShareingEnum.Private.EnumToString() }, FactorModel.ShareRangeFactor) { IsChecked = true });
            UserInfo userInfo = BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().GetCurrentLoginUser();
            if (userInfo != null && !string.IsNullOrEmpty(userInfo.orgType))
            {
                // The value is read as a string, and only the exact value "1" turns district
                // sharing on.
                var isOpenDistrictShare = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigNecessaryValue(ConfigKeyEnum.IsOpenDistrictShare, false);


                //只有学校、类学校用户默认范围选择添加校内共享
                if (!userInfo.orgType.Equals(OrganizationTypeEnum.TeachingResearchDepartmentVirtualSchool.EnumToString()))
                {
                    ShareRangeList.Add(new DictInfoViewModel(new DictInfo() { dictName = LanguageKeys.GlobalLanguage_School, dictValue = AddResourceShareingEnum.School.EnumToString() }, FactorModel.ShareRangeFactor) { IsChecked = true });
                }


                //如果用户所属上级机构是区域或者配置项设置需要开启区域共享
                if (userInfo.isParentOrgTypeDistrict || (!string.IsNullOrEmpty(isOpenDistrictShare) && isOpenDistrictShare.Equals("1")))
                {
                    // District is offered when either the user's parent organization is a district
                    // or the config flag is "1".
                    ShareRangeList.Add(new DictInfoViewModel(new DictInfo() { dictName = LanguageKeys.GlobalLanguage_District, dictValue = AddResourceShareingEnum.District.EnumToString() }, FactorModel.ShareRangeFactor) { IsChecked = true });
                }
            }
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        public void InitData()
        {
            // Any exception is logged by its stack trace only and swallowed, so the lists keep
            // whatever was added before the failure.
            try
            {
                // Top-level SCHOOL_SECTION items (parentDictId "0") are the sections. Reading
                // SectionList first creates it with the All entry, so these sections follow it.
                var sections = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(o => o.dictTypeId == "SCHOOL_SECTION" && o.parentDictId != null && o.parentDictId == "0");
                foreach (var section in sections)
                {
                    SectionList.Add(new DictInfoViewModel(section, FactorModel.SectionFactor));
                }
                InitTerm();

                InitShareRange();
            }
            catch (System.Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.StackTrace);
            }
        }

        public void RemoveAllOption()
        {
            // Clears the flag for later subject and grade rebuilds, then removes the first entry
            // with a null DictValue from each list. Call this after construction, because InitData
            // and the lazy getters are what add those entries. Calling InitData again afterwards
            // would bring back the term and share-range All entries, since those rebuilds do not
            // read _bHasAll.
            _bHasAll = false;
            var shareRangeObj = ShareRangeList.FirstOrDefault(o => o.DictValue == null);
            if (shareRangeObj != null)
            {
                ShareRangeList.Remove(shareRangeObj);
            }
            var sectionObj = SectionList.FirstOrDefault(o => o.DictValue == null);
            if (sectionObj != null)
            {
                SectionList.Remove(sectionObj);
            }
            var gradeObj = GradeList.FirstOrDefault(o => o.DictValue == null);
            if (gradeObj != null)
            {
                GradeList.Remove(gradeObj);
            }
            var subjectObj = SubjectList.FirstOrDefault(o => o.DictValue == null);
            if (subjectObj != null)
            {
                SubjectList.Remove(subjectObj);
            }
            // TermList was built by InitTerm with its All entry first, so this removes that entry.
            var termObj = TermList.FirstOrDefault(o => o.DictValue == null);
            if (termObj != null)
            {
                TermList.Remove(termObj);
            }
        }
    }
}
