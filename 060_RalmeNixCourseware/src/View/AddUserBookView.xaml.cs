/*
 * Creates a user-defined textbook from a popup. The query control is seeded with the first
 * teaching record of the current user: its section, grade, term and subject. On save, the first
 * selected value of each factor goes into an AddUserDefinedBookReq, which is sent through the JSON
 * data service; on success the hosting AiPopWin closes. The view model keeps a CourseProperties
 * list of default section and subject entries. SetPrepareDefault fills that list in the view
 * model's constructor and again when the view loads, and SwapProperties reorders it after each
 * fill.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AddinService.EventArgs.CommonUIControl;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.PropertyControl;
using RalmeNix.Courseware.Service;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Book.AddUserDefinedBook;
using RalmeNix.JsonModel.Dimension.GetSubjectList;
using RalmeNix.JsonModel.Other.GetDictItemList;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;

namespace RalmeNix.Courseware.View
{
    /// <summary>
    /// 新建自定义教材视图
    /// </summary>
    public partial class AddUserBookView : UserControl
    {
        #region 属性
        /// <summary>
        /// Built in the constructor but bound as DataContext only in the Loaded handler, so
        /// bindings see it only after the first load.
        /// </summary>
        private readonly AddUserBookViewModel _viewModel;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public AddUserBookView()
        {
            InitializeComponent();
            _viewModel = new AddUserBookViewModel();
            // Seeding and binding wait for Loaded. Loaded can fire again for a control re-added to
            // the tree, and each time it repeats the default fill, reseeds the query control and
            // replaces the window service.
            Loaded += AddUserBookView_Loaded;

            btnSave.Click += btnSave_Click;
            btnCancel.Click += btnCancel_Click;
        }
        private void AddUserBookView_Loaded(object sender, RoutedEventArgs e)
        {
            // This is a second fill after the one in the view model constructor. It adds a section
            // or subject entry only when the lookup for that factor still comes back empty, then
            // reorders again.
            _viewModel.SetPrepareDefault();
            // Passing true seeds share range "2" instead of "9"; the other factors come only from
            // the first teaching record.
            bookQueryCtrl.SetData(_viewModel.GetStudyFactorData(true));
            _viewModel.OwnWindowService = new GetOwnWindowService(this);
            this.DataContext = _viewModel;
        }
        #endregion

        #region 事件处理
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // The hosting popup is looked up through the visual tree at click time and closed
            // without saving.
            AiPopWin popWin = VisualTreeUtils.GetParentObject<AiPopWin>(this);
            popWin.Close();
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Each factor list may hold several selections, but only element 0 of each is sent. A
            // null or empty list leaves that request field unset.
            StudyFactorChangedArgs factorArgs = bookQueryCtrl.GetOptions();
            AddUserDefinedBookReq req = new AddUserDefinedBookReq()
            {
            };
            if (factorArgs.GradeList != null && factorArgs.GradeList.Count != 0)
            {
                req.gradeId = factorArgs.GradeList[0];
            }
            if (factorArgs.SectionsList != null && factorArgs.SectionsList.Count != 0)
            {
                req.schoolsection = factorArgs.SectionsList[0];
            }
            if (factorArgs.ShareRangeList != null && factorArgs.ShareRangeList.Count != 0)
            {
                req.sharerange = factorArgs.ShareRangeList[0];
            }
            if (factorArgs.SubjectList != null && factorArgs.SubjectList.Count != 0)
            {
                req.subjectId = factorArgs.SubjectList[0];
            }
            if (factorArgs.TermList != null && factorArgs.TermList.Count != 0)
            {
                req.termId = factorArgs.TermList[0];
            }
            // Term is the only required factor. Without it the user sees the term-missing message
            // and nothing is sent; grade, section, share range and subject may stay unset.
            if (req.termId == null)
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_TermNULL"), true);
                return;
            }
            // userId is filled from the login user's account field.
            req.userId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            // The request is stored on the view model before sending, so it holds the last
            // attempted request even when creation fails.
            _viewModel.info = req;      

            IService<AddUserDefinedBookReq, AddUserDefinedBookRsp> _service =
               BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddUserDefinedBookReq, AddUserDefinedBookRsp>();
            AddUserDefinedBookRsp rsp;
            string errMsg;
            // On failure the popup stays open so the user can adjust and save again, and the
            // server's result code and message are read from rsp and logged. On success the popup
            // closes.
            bool success = _service.GetJsonData(req, out rsp, out errMsg, true);
            if (!success)
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_CreateFailed"), true);
                string content = string.Format("平台返回信息：code={0} message={1}", rsp.serverResult.resultCode, rsp.serverResult.resultMessage);
                Log.Write(Log.LogType.Normal, "新建失败", content, rsp.serverResult.resultMessage);
            }
            else
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_CreateSuccess"), true);
                AiPopWin popWin = VisualTreeUtils.GetParentObject<AiPopWin>(this);
                popWin.Close();
            }
        }
        #endregion
    }

    /// <summary>
    /// 新建自定义教材ViewModel
    /// </summary>
    public class AddUserBookViewModel : ViewModelBase
    {
        private ObservableCollection<PropertyInfoModel> _courseProperties;
        /// <summary>
        /// Receives the request built by the view's save handler; nothing in this class reads it.
        /// </summary>
        public AddUserDefinedBookReq info;

        /// <summary>
        /// 教材属性集合
        /// </summary>
        public ObservableCollection<PropertyInfoModel> CourseProperties
        {
            get { return _courseProperties; }
            set
            {
                // Notifies only when a different collection instance is assigned; changes inside
                // the collection are reported by ObservableCollection itself.
                if (_courseProperties != value)
                {
                    _courseProperties = value;
                    RaisePropertyChanged("CourseProperties");
                }
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public AddUserBookViewModel()
        {
            // The collection must exist before SetPrepareDefault, which looks entries up in it and
            // appends to it.
            CourseProperties = new ObservableCollection<PropertyInfoModel>();
            SetPrepareDefault();
            SwapProperties();
        }

        /// <summary>
        /// Builds the query control's initial factors from the current user's teaching records. The
        /// loop breaks after the first record, so each list gets at most one value; with records
        /// for two grades, GradeList holds only the first grade. When UserTeachingInfos is null,
        /// the lists stay as StudyFactorChangedArgs creates them and no share range is added.
        /// </summary>
        public StudyFactorChangedArgs GetStudyFactorData(bool bShareAreaSel)
        {
           var factors =  new StudyFactorChangedArgs();
            if (ContextService.AddInDataCtx.UserTeachingInfos != null)
            {
                foreach (var userInitInfo in ContextService.AddInDataCtx.UserTeachingInfos)
                {
                    if (!factors.SectionsList.Contains(userInitInfo.paragraphId))
                    {
                        factors.SectionsList.Add(userInitInfo.paragraphId);
                    }

                    if (!factors.GradeList.Contains(userInitInfo.grade))
                    {
                        factors.GradeList.Add(userInitInfo.grade);
                    }

                    if (!factors.TermList.Contains(userInitInfo.term))
                    {
                        factors.TermList.Add(userInitInfo.term);
                    }

                    if (!factors.SubjectList.Contains(userInitInfo.subjectId))
                    {
                        factors.SubjectList.Add(userInitInfo.subjectId);
                    }
                    break;
                }

                // True adds share range "2" and false adds "9". This happens even when the record
                // list is empty but not null.
                if (!bShareAreaSel)   
                    factors.ShareRangeList.Add("9");
                else
                    factors.ShareRangeList.Add("2");
            }
            return factors;
        }
        /// <summary>
        /// Moves the section, grade and subject entries to positions 1, 2 and 3, leaving position 0
        /// alone; lists shorter than four are untouched. For each target position, an entry that
        /// already has the wanted factor stays; otherwise the first later entry with that factor is
        /// swapped in. Example: [X, Subject, Section, Grade] becomes [X, Section, Subject, Grade],
        /// then [X, Section, Grade, Subject], and Subject is then already at 3.
        /// </summary>
        private void SwapProperties()
        {
            if (CourseProperties.Count < 4) return;
            var dic = new Dictionary<int, PropertyFactorEnum>()
            {
                {1, PropertyFactorEnum.SectionFactor},
                {2, PropertyFactorEnum.GradeFactor},
                {3, PropertyFactorEnum.SubjectFactor},
            };
            foreach (var keyValuePair in dic)
            {
                for (int index = 0; index < CourseProperties.Count; index++)
                {
                    bool isDone = false;
                    if (index == keyValuePair.Key && CourseProperties[index].PropertyFactor != keyValuePair.Value)
                    {
                        // The search starts at index itself and never looks before it, so entries
                        // already placed at lower positions stay put. If no entry has the factor,
                        // the position is left as is.
                        for (int i = index; i < CourseProperties.Count; i++)
                        {
                            var curProperty = CourseProperties[i];
                            if (curProperty.PropertyFactor != keyValuePair.Value)
                                continue;
                            var displacedProperty = CourseProperties[index];
                            CourseProperties[index] = curProperty;
                            CourseProperties[i] = displacedProperty;
                            isDone = true;
                            break;
                        }
                    }
                    // After a swap the scan for this factor stops. Without one it runs on, but
                    // only an index equal to the key can trigger a swap.
                    if (isDone)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 设置准备课中属性的默认值
        /// </summary>
        public void SetPrepareDefault()
        {
            string sectionValue = string.Empty;
            // GetProperty fills sectionValue through the ref argument from the collection. It
            // starts empty so that an absent section is detected below.
            ResourcePropertyControl.GetProperty(CourseProperties, PropertyFactorEnum.SectionFactor, ref sectionValue);

            if (string.IsNullOrEmpty(sectionValue))
            {
                // Top-level school sections are the dictionary entries of type SCHOOL_SECTION
                // whose parent id is "0". The first of them becomes the default, checked section
                // entry.
                List<DictInfo> items = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(o => o.dictTypeId == "SCHOOL_SECTION" && o.parentDictId != null && o.parentDictId == "0").ToList();
                var newModel = new PropertyInfoModel()
                {
                    PropertyFactor = PropertyFactorEnum.SectionFactor,
                    DictId = items[0].dictId,
                    DictValue = items[0].dictValue,
                    DictName = items[0].dictName,
                    IsChecked = true
                };
                CourseProperties.Add(newModel);
                sectionValue = newModel.DictValue;
            }
            else
            {
                // An existing section value is resolved to its PropertyInfoModel and replaced by
                // that model's DictValue, which the subject lookup below compares against
                // sectionId.
                var propertyInfoModel = ResourcePropertyControl.GetPropertyInfoModel(sectionValue,
                    PropertyFactorEnum.SectionFactor,null);
                sectionValue = propertyInfoModel.DictValue;
            }

            string subjectValue = string.Empty;
            ResourcePropertyControl.GetProperty(CourseProperties, PropertyFactorEnum.SubjectFactor, ref subjectValue);
            if (string.IsNullOrEmpty(subjectValue))
            {
                List<Section> sectionSubjects = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllSectionSubject().ToList();
                PropertyInfoModel subjectItem = null;
                // The loop has no break, so if several sections share the id the last one wins.
                // The default subject is element 0 of that section's subjectList.
                foreach (Section section in sectionSubjects)
                {
                    if (section == null)
                        continue;

                    if (section.sectionId != sectionValue)
                        continue;

                    subjectItem = new PropertyInfoModel()
                    {
                        DictId = section.subjectList[0].subjectId,
                        DictValue = section.subjectList[0].subjectId,
                        DictName = section.subjectList[0].subjectName,
                        PropertyFactor = PropertyFactorEnum.SubjectFactor,
                        IsChecked = true
                    };
                }
                // When no section matches sectionValue, no subject entry is added.
                if (subjectItem != null) CourseProperties.Add(subjectItem);
            }
            // Reorders after any additions; with fewer than four entries SwapProperties does
            // nothing.
            SwapProperties();
        }   
    }
}
