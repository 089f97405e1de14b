/*
 * Builds the default course properties (section and subject) for adding a user book, and turns the
 * user's teaching info into study-factor filter arguments. SetPrepareDefault fills
 * CourseProperties with a default section and then a subject for that section, reading both from
 * the business dictionary service. SwapProperties then reorders the collection so that section,
 * term and grade sit at fixed indexes 1 to 3. GetStudyFactorData is independent of the collection
 * and reads only ContextService.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.CommonUIControl.PropertyControl;
using RalmeNix.ExamCenter.Service;
using RalmeNix.LaunchMVVM.ViewModel;
using AddinService.EventArgs.CommonUIControl;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RalmeNix.ExamCenter.ViewModel
{
    public class AddUserBookViewModel : ViewModelBase
    {
        private ObservableCollection<PropertyInfoModel> _courseProperties;
        public ObservableCollection<PropertyInfoModel> CourseProperties
        {
            get { return _courseProperties; }
            set
            {
                // Only replacing the whole collection raises this; adding or removing items is
                // announced by the ObservableCollection itself.
                if (_courseProperties != value)
                {
                    _courseProperties = value;
                    RaisePropertyChanged("CourseProperties");
                }
            }
        }
        public AddUserBookViewModel()
        {
            // Must exist before SetPrepareDefault, which reads from it and adds to it.
            CourseProperties = new ObservableCollection<PropertyInfoModel>();
            SetPrepareDefault();
            SwapProperties();
        }

        /// <summary>
        /// 获取备课属性数据
        /// </summary>
        /// <param name="bShareAreaSel"></param>
        /// <returns></returns>
        public StudyFactorChangedArgs GetStudyFactorData(bool bShareAreaSel)
        {
            // If UserTeachingInfos is null the args come back with nothing added, not even a share
            // range.
            var changedArgs = new StudyFactorChangedArgs();

            if (ContextService.AddInDataCtx.UserTeachingInfos != null)
            {
                foreach (var userTeachingInfo in ContextService.AddInDataCtx.UserTeachingInfos)
                {
                    if (!changedArgs.SectionsList.Contains(userTeachingInfo.paragraphId))
                    {
                        changedArgs.SectionsList.Add(userTeachingInfo.paragraphId);
                    }
                    if (!changedArgs.GradeList.Contains(userTeachingInfo.grade))
                    {
                        changedArgs.GradeList.Add(userTeachingInfo.grade);
                    }
                    if (!changedArgs.TermList.Contains(userTeachingInfo.term))
                    {
                        changedArgs.TermList.Add(userTeachingInfo.term);
                    }
                    if (!changedArgs.SubjectList.Contains(userTeachingInfo.subjectId))
                    {
                        changedArgs.SubjectList.Add(userTeachingInfo.subjectId);
                    }
                    // Because of this break only the first teaching info contributes, so each list
                    // gets at most one value.
                    break;
                }
                // Adds one of two fixed share-range codes, chosen by bShareAreaSel.
                if (!bShareAreaSel)
                {
                    changedArgs.ShareRangeList.Add("9");
                }
                else
                {
                    changedArgs.ShareRangeList.Add("2");
                }
            }
            return changedArgs;
        }

        /// <summary>
        /// Moves factors into fixed slots: section at 1, term at 2, grade at 3. For example,
        /// [Subject, Grade, Section, Term] becomes [Subject, Section, Grade, Term] and then
        /// [Subject, Section, Term, Grade]. Index 0 is never touched.
        /// </summary>
        private void SwapProperties()
        {
            // With fewer than four entries slot 3 cannot exist, so the order is left as it is.
            if (CourseProperties.Count < 4) return;
            var listDictionaryFactorIndex = new Dictionary<int, PropertyFactorEnum>();
            listDictionaryFactorIndex.Add(1, PropertyFactorEnum.SectionFactor);
            listDictionaryFactorIndex.Add(2, PropertyFactorEnum.TermFactor);
            listDictionaryFactorIndex.Add(3, PropertyFactorEnum.GradeFactor);
            foreach (var slotFactor in listDictionaryFactorIndex)
            {
                for (var i = 0; i < CourseProperties.Count; i++)
                {
                    var isOutFor = false;
                    // Acts only at the index equal to the slot key, and only when the wrong factor
                    // is there.
                    if (i == slotFactor.Key && CourseProperties[i].PropertyFactor != slotFactor.Value)
                    {
                        // The search starts at i, so a matching entry before the slot is never
                        // pulled forward and the slot keeps what it has.
                        for (var j = i; j < CourseProperties.Count; j++)
                        {
                            var propertyInfoModel = CourseProperties[j];
                            if (propertyInfoModel.PropertyFactor == slotFactor.Value)
                            {
                                var tempModel = CourseProperties[i];
                                CourseProperties[i] = propertyInfoModel;
                                CourseProperties[j] = tempModel;
                                isOutFor = true;
                                break;
                            }
                        }
                    }
                    if (isOutFor) break;
                }
            }
        }
        /// <summary>
        /// 备课默认属性数据
        /// </summary>
        public void SetPrepareDefault()
        {
            var sectionId = string.Empty;
            // Fills sectionId through ref from the collection's section entry; it stays empty when
            // there is none.
            ResourcePropertyControl.GetProperty(CourseProperties, PropertyFactorEnum.SectionFactor,
                                                ref sectionId);
            if (string.IsNullOrEmpty(sectionId))
            {
                // With no section present, the first top-level SCHOOL_SECTION dictionary entry
                // becomes the default and is marked checked.
                var sectionList = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService()
                    .GetAllDictionary().Where(o => o.dictTypeId == "SCHOOL_SECTION" && o.parentDictId != null && o.parentDictId == "0").ToList();
                var propertyModel = new PropertyInfoModel
                {
                    PropertyFactor = PropertyFactorEnum.SectionFactor,
                    DictId = sectionList[0].dictId,
                    DictValue = sectionList[0].dictValue,
                    DictName = sectionList[0].dictName,
                    IsChecked = true
                };
                CourseProperties.Add(propertyModel);
                // Both branches leave sectionId holding a DictValue, because the subject lookup
                // below compares it to sectionSubject.sectionId.
                sectionId = propertyModel.DictValue;
            }
            else
            {
                // Converts the stored section id into the DictValue of the model that
                // GetPropertyInfoModel returns.
                sectionId = ResourcePropertyControl.GetPropertyInfoModel(sectionId, PropertyFactorEnum.SectionFactor, null).DictValue;
            }
            var subjectId = string.Empty;
            ResourcePropertyControl.GetProperty(CourseProperties, PropertyFactorEnum.SubjectFactor,
                                                ref subjectId);
            if (string.IsNullOrEmpty(subjectId))
            {
                var sectionSubjectList = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService()
                    .GetAllSectionSubject().ToList();
                PropertyInfoModel propertyModel = null;
                // There is no break, so when several entries match, the last one wins; each
                // candidate uses the first subject of its section.
                foreach (var sectionSubject in sectionSubjectList)
                {
                    if (sectionSubject == null || sectionSubject.sectionId != sectionId) continue;
                    propertyModel = new PropertyInfoModel
                    {
                        DictId = sectionSubject.subjectList[0].subjectId,
                        DictValue = sectionSubject.subjectList[0].subjectId,
                        DictName = sectionSubject.subjectList[0].subjectName,
                        PropertyFactor = PropertyFactorEnum.SubjectFactor,
                        IsChecked = true
                    };
                }
                // If no section-subject entry matches, the method returns without adding a subject
                // and without reordering.
                if (propertyModel == null) return;
                CourseProperties.Add(propertyModel);
            }

            SwapProperties();
        }
    }
}
