/*
 * Builds smart-paper conditions: a chapter or knowledge-point selection from LeftConditionVm plus
 * a question type, its label and a difficulty form one condition, collected in ConditionList and
 * sent to the server. InitQuestionType and InitDifficult fill the selectors from server replies.
 * Picking a type rebuilds the label list, and label, difficulty or selection changes re-ask the
 * server how many questions match. The _isLoadingCondition flag ties ModifyCondition and
 * MergeConditions to the count reply, so values they restore survive that refresh. GotoNextStep
 * submits the list and hands the returned questions to a callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.JsonModel.Question.GetDegreeList;
using RalmeNix.JsonModel.Question.QuestionManager;
using RalmeNix.JsonModel.Question.QuestionManager.GetQuestionCount;
using RalmeNix.JsonModel.Question.QuestionManager.GetTypeLevelLabelInfo;
using RalmeNix.JsonModel.Question.QuestionManager.getSmartPaper;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Paper.Model;
using RalmeNix.Paper.Service;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using static RalmeNix.GlobalLanguage.LanguageFactory;

namespace RalmeNix.Paper.ViewModel.SmartOrganizePaper
{
    /// <summary>
    /// 智能组卷条件模块
    /// </summary>
    public class SmartOrganizeConditionsViewModel : ViewModelBase
    {
        /// <summary>
        /// Cap on the total question count over every condition in ConditionList plus the pending
        /// AddQuestionCount, enforced in CheckConditions.
        /// </summary>
        public const int MaxQuestionCount = 100;

        #region Prop

        /// <summary>
        /// 左侧条件控件view 
        /// </summary>
        private LeftConditionControlViewModel _leftConditionVm;
        public LeftConditionControlViewModel LeftConditionVm
        {
            get { return _leftConditionVm; }
            set { _leftConditionVm = value; RaisePropertyChanged("LeftConditionVm"); }
        }

        private Visibility _chapterConditionVisibility = Visibility.Collapsed;
        public Visibility ChapterConditionVisibility
        {
            get { return _chapterConditionVisibility; }
            set { _chapterConditionVisibility = value; RaisePropertyChanged("ChapterConditionVisibility"); }
        }


        /// <summary>
        /// This is true while ModifyCondition or MergeConditions fills the selectors. It is cleared
        /// by the AvailableQuestionCount setter, or when the count request fails.
        /// </summary>
        private bool _isLoadingCondition = false;


        /// <summary>
        /// 题型
        /// </summary>
        private ComboBoxItemcs _typeLevel;
        public ComboBoxItemcs TypeLevel
        {
            get { return _typeLevel; }
            set
            {
                // Reselecting a type with the same Value returns early, so the label list is not
                // rebuilt and the chosen label is not reset to the first one.
                if (_typeLevel != null && value != null && value.Value.Equals(_typeLevel.Value))
                {
                    return;
                }
                _typeLevel = value;
                RaisePropertyChanged("TypeLevel");
                // The label list is rebuilt through DispatcherUtils.Invoke. That rebuild selects
                // the first label, and the LabelInfo setter may then refresh the available count.
                DispatcherUtils.Invoke(UpdateQuestionTypeLevelLabels);
            }
        }

        private ComboBoxItemcs _labelInfo;
        private bool _lableTypeEnable=true;

        public bool LableTypeEnable
        {
            get { return _lableTypeEnable; }
            set { _lableTypeEnable = value; RaisePropertyChanged("LableTypeEnable"); }
        }
        public ComboBoxItemcs LabelInfo
        {
            get { return _labelInfo; }
            set
            {
                ComboBoxItemcs temp = _labelInfo;
                _labelInfo = value;
                RaisePropertyChanged("LabelInfo");
                // The count is refreshed when there was no previous label or the new label's Value
                // differs. Setting null over an existing label does not refresh. A refresh with a
                // null label returns at once in UpdateAvailableQuestionCount.
                if (temp == null || (value != null && !(value.Value.Equals(temp.Value))))
                {
                    if(!_isLoadingCondition)UpdateAvailableQuestionCount();
                }
                
            }
        }

        /// <summary>
        /// 难度s 变化事件
        /// </summary>
        private ComboBoxItemcs _degree;
        public ComboBoxItemcs Degree
        {
            get { return _degree; }
            set
            {
                ComboBoxItemcs temp = _degree;
                _degree = value;
                RaisePropertyChanged("Degree");
                // The unrestricted entry has a null Value, so selecting it always refreshes the
                // count, even when it was already selected. Otherwise a refresh needs a first
                // selection or a changed Value.
                if (temp == null || value.Value == null || !(value.Value.Equals(temp.Value)))
                {
                    if(!_isLoadingCondition) UpdateAvailableQuestionCount();
                }
            }
        }
        #endregion

        #region 集合 控制列表

        /// <summary>
        /// 难易度下拉集合
        /// </summary>
        private ObservableCollection<ComboBoxItemcs> _questionDegreeList;

        public ObservableCollection<ComboBoxItemcs> QuestionDegreeList
        {
            get { return _questionDegreeList; }
            set { _questionDegreeList = value; RaisePropertyChanged("QuestionDegreeList"); }
        }

        /// <summary>
        /// 题型集合
        /// </summary>
        private ObservableCollection<ComboBoxItemcs> _questionTypelevelList;
        public ObservableCollection<ComboBoxItemcs> QuestionTypelevelList
        {
            get { return _questionTypelevelList; }
            set { _questionTypelevelList = value; RaisePropertyChanged("QuestionTypelevelList"); }
        }

        /// <summary>
        /// 题目所属类别集合
        /// </summary>
        private ObservableCollection<ComboBoxItemcs> _questionTypelevelLabelList;

        public ObservableCollection<ComboBoxItemcs> QuestionTypelevelLabelList
        {
            get { return _questionTypelevelLabelList; }
            set { _questionTypelevelLabelList = value; RaisePropertyChanged("QuestionTypelevelLabelList"); }
        }

        /// <summary>
        /// 待加入的条组组题条件集合
        /// </summary>
        private ObservableCollection<SmartOrganizeConditionModel> _conditionList = new ObservableCollection<SmartOrganizeConditionModel>();
        public ObservableCollection<SmartOrganizeConditionModel> ConditionList
        {
            get { return _conditionList; }
            set { _conditionList = value; RaisePropertyChanged("ConditionList"); }
        }
        #endregion 

        #region Prop
        /// <summary>
        /// 当前条件下可组卷的试题总数
        /// </summary>
        private string _availableQuestionCount ="0";
        public string AvailableQuestionCount
        {
            get { return _availableQuestionCount; }
            set { _availableQuestionCount = value; RaisePropertyChanged("AvailableQuestionCount");
            
                // While a condition is loading, the first count to arrive only ends loading mode,
                // so the AddQuestionCount restored by ModifyCondition or MergeConditions is kept.
                // Any later count resets the pending number to 1.
                if (_isLoadingCondition)
                {
                    _isLoadingCondition = false;
                    return;
                }
                AddQuestionCount=1;
            }
        }

        /// <summary>
        /// 当前条件下即将加入的组卷试题数
        /// </summary>
        private decimal _addQuestionCount = 1;
        public decimal AddQuestionCount
        {
            get { return _addQuestionCount; }
            set { _addQuestionCount = value; RaisePropertyChanged("AddQuestionCount"); }
        }




        public int AllQuestionCount
        {
            get { return GetValue<int>("AllQuestionCount"); }
            set { SetValue("AllQuestionCount", value); }
        }

        private Visibility _saveButtonVisibility = Visibility.Collapsed;

        public Visibility SaveButtonVisibility
        {
            get { return _saveButtonVisibility; }
            set { _saveButtonVisibility = value; RaisePropertyChanged("SaveButtonVisibility"); }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public SmartOrganizeConditionsViewModel()
        {
            // Created once here. Every condition method reads the chapter and knowledge selection
            // from it.
            LeftConditionVm = new LeftConditionControlViewModel();
        }
        #endregion

        #region 智能组卷模块的初始化设置

        /// <summary>
        /// 初始化下拉信息 题型及难易度
        /// </summary>
        public void InitQuestionType()
        {
            // Loads question types for the first entries of LeftConditionVm's Section and Subject
            // lists, so those lists must be filled before this is called.
            GetTypelevelLabelInfoRequest(LeftConditionVm.Section[0], LeftConditionVm.Subject[0]);
        }

        private void UpdateQuestionTypeLevelLabels()
        {
            // A fresh collection is assigned rather than cleared, so the binding sees a new list
            // each time the type changes.
            QuestionTypelevelLabelList = new ObservableCollection<ComboBoxItemcs>();
            if (TypeLevel == null)
            {
                return;
            }
            // Each type item carries its TypeLevelInfo in Other, set in
            // GetTypelevelLabelInfoRequest. Its label list becomes the label choices.
            foreach (TypeLevelLabelInfo labelInfo in (TypeLevel.Other as TypeLevelInfo).TypeLevelLabelList)
            {
                QuestionTypelevelLabelList.Add(new ComboBoxItemcs(labelInfo.TypeLevelLabelName, labelInfo.TypeLevelLabelId, labelInfo));
            }
            // With one label or none, the label selector is disabled. The first label is selected
            // automatically, which assumes the type has at least one label.
            LableTypeEnable = QuestionTypelevelLabelList.Count > 1;
            LabelInfo = QuestionTypelevelLabelList[0];
        }

        /// <summary>
        /// 初始化难度
        /// </summary>
        public void InitDifficult()
        {
            // Fills QuestionDegreeList. ModifyCondition and the Degree selector depend on its
            // first entry being the unrestricted item.
            GetDifficultInfoRequest();
        }
        #endregion


        #region 组卷条件

        /// <summary>
        /// Asks the server how many questions match the current type, label, difficulty and chapter
        /// or knowledge selection. The result goes to AvailableQuestionCount.
        /// </summary>
        public void UpdateAvailableQuestionCount()
        {
            if (LabelInfo == null)
            {
                return;
            }
            // The type and label Values are sent as strings. A null or unrestricted difficulty is
            // sent as a null degreeId, so no difficulty filter applies.
            var req = new GetQuestionCountReq
            {
                typeLevelId = this.TypeLevel.Value as string,
                labelId = this.LabelInfo.Value as string,
                degreeId = ((this.Degree == null || this.Degree.Value == null)
                ? (null)
                : (this.Degree.Value as string)),
                catalogIdList = this.LeftConditionVm.GetConditions(ConditionTypeEnum.Catalog),
                knowledgeIdList = this.LeftConditionVm.GetConditions(ConditionTypeEnum.Knownledge)
            };
            // With neither chapters nor knowledge points selected, the count is set to "0" at once
            // with no request. That assignment also ends loading mode through the setter.
            if (CollectionUtils.IsEmpty(req.catalogIdList)
                && CollectionUtils.IsEmpty(req.knowledgeIdList))
            {
                AvailableQuestionCount = "0";
                return;
            }
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetQuestionCountReq, GetQuestionCountResp>().GetJsonData(req,
                (b, resp, arg3) =>
                {
                    // On failure the server's message is shown. The loading flag is cleared first,
                    // because no count will come to clear it.
                    if (!b)
                    {
                        // No count arrives to end loading mode, so it ends here.
                        _isLoadingCondition = false;
                        DispatcherUtils.Invoke(
                            () =>
                                MsgBoxService.ShowMsg(resp.serverResult.resultMessage, MsgButton.OK, "",
                                    ShowModes.OK));

                    }
                    else if (resp != null)
                    {
                        // The count is assigned through DispatcherUtils.Invoke, so setter side
                        // effects such as resetting AddQuestionCount run there too.
                        DispatcherUtils.Invoke(() =>
                        {
                            AvailableQuestionCount = resp.count;
                        });
                    }
                }, true);
        }

        /// <summary>
        /// 添加临时组卷条件方法
        /// </summary>
        public void AddCondition()
        {
            // Takes a snapshot of the current selectors and selection. The decimal
            // AddQuestionCount is truncated by the int cast, so 3.9 becomes 3. TypeLevel,
            // LabelInfo and Degree must all be set.
            SmartOrganizeConditionModel tmpCondition = new SmartOrganizeConditionModel
            {
                BookId = LeftConditionVm.CurrentBookId,
                ContentInfo = LeftConditionVm.GetConditionsInfo(),
                chapterIdList = LeftConditionVm.GetConditions(ConditionTypeEnum.Catalog),
                knowledgeIdList = LeftConditionVm.GetConditions(ConditionTypeEnum.Knownledge),
                questionType = TypeLevel.Value as string,
                TypeLevelName = TypeLevel.Text,
                deputyQuestionType = LabelInfo.Value as string,
                LabelName = LabelInfo.Text,
                difficult = Degree.Value == null ? null : Degree.Value as string,
                DifficultName = Degree.Text,
                QuestionNumber = (int)AddQuestionCount
            };
            ConditionList.Add(tmpCondition);
            RaisePropertyChanged("ConditionList");
            // The total is recomputed from the whole list rather than incremented, so it stays
            // equal to the sum of QuestionNumber.
            AllQuestionCount = ConditionList.Sum(conditionModel => conditionModel.QuestionNumber);
        }

        /// <summary>
        /// 临时修改条件
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool UpdateCondition(SmartOrganizeConditionModel item)
        {
            // Overwrites the given condition in place with the current selection and selectors.
            // Unlike AddCondition, BookId keeps its old value. The result is always true.
            item.ContentInfo = LeftConditionVm.GetConditionsInfo();
            item.chapterIdList = LeftConditionVm.GetConditions(ConditionTypeEnum.Catalog);
            item.knowledgeIdList = LeftConditionVm.GetConditions(ConditionTypeEnum.Knownledge);
            item.questionType = TypeLevel.Value as string;
            item.TypeLevelName = TypeLevel.Text;
            item.deputyQuestionType = LabelInfo.Value as string;
            item.LabelName = LabelInfo.Text;
            item.difficult = Degree.Value == null ? null : Degree.Value as string;
            item.DifficultName = Degree.Text;
            item.QuestionNumber = (int)AddQuestionCount;
            // The sum only reflects the edit if the item is an element of ConditionList.
            AllQuestionCount = ConditionList.Sum(conditionModel => conditionModel.QuestionNumber);
            return true;
        }

        /// <summary>
        /// 双击左侧组卷条件DataGrid 进行修改
        /// </summary>
        /// <param name="item"></param>
        public void ModifyCondition(SmartOrganizeConditionModel item)
        {
            // Set before any selector changes so that the setters below skip their own count
            // refreshes. It is cleared when the count from the refresh near the end arrives.
            _isLoadingCondition = true; 
            // A condition without a difficulty maps to index 0, the unrestricted entry added in
            // GetDifficultInfoRequest. Otherwise the entry whose Value equals the stored id is
            // chosen, and First throws if none matches.
            this.Degree = item.difficult == null
                ? QuestionDegreeList[0]
                : QuestionDegreeList.First(o => o.Value != null && o.Value.Equals(item.difficult));
            // Setting the type rebuilds the label list, so the label lookup on the next line
            // searches that type's labels.
            this.TypeLevel = QuestionTypelevelList.First(o => o.Value.Equals(item.questionType));
            this.LabelInfo = QuestionTypelevelLabelList.First(o => o.Value.Equals(item.deputyQuestionType));

            if (this.LeftConditionVm != null)
            {
                // The old selection is cleared before the condition's chapters or knowledge points
                // are applied, so only the edited condition's selection remains.
                this.LeftConditionVm.ClearCurrentConditionsCmd.Execute(null);
                this.LeftConditionVm.SetConditionsForModifyMode(item);
            }
            UpdateAvailableQuestionCount();
            // Restored after the refresh request. Because loading mode makes the first count keep
            // AddQuestionCount, this number is not reset to 1.
            this.AddQuestionCount = item.QuestionNumber;
        }

        /// <summary>
        /// 不同章节但类型一样的条件合并
        /// </summary>
        /// <param name="item"></param>
        public void MergeConditions(SmartOrganizeConditionModel item)
        {
            // Loading mode keeps the count reply from resetting AddQuestionCount to 1, so the 0
            // set below stays.
            _isLoadingCondition = true;
            if (this.LeftConditionVm != null)
            {
                List<string> chapterIdList = LeftConditionVm.GetConditions(ConditionTypeEnum.Catalog);
                List<string> knowledgeIdList = LeftConditionVm.GetConditions(ConditionTypeEnum.Knownledge);
                if (item.chapterIdList != null && chapterIdList != null)
                {
                    // Forms a union without duplicates: shared ids are removed from the current
                    // list, then all of the item's ids are appended. For example, current [b, c]
                    // and item [a, b] give [c, a, b].
                    foreach (string s in item.chapterIdList.Where(chapterIdList.Contains))
                    {
                        chapterIdList.Remove(s);
                    }
                    chapterIdList.AddRange(item.chapterIdList);
                }
                if (item.knowledgeIdList != null && knowledgeIdList != null)
                {
                    foreach (string s in item.knowledgeIdList.Where(knowledgeIdList.Contains))
                    {
                        knowledgeIdList.Remove(s);
                    }
                    knowledgeIdList.AddRange(item.knowledgeIdList);
                }
                // The selection is cleared and then replaced by the merged lists, so the left
                // control shows the union.
                LeftConditionVm.ClearCurrentConditionsCmd.Execute(null);
                SmartOrganizeConditionModel temp = new SmartOrganizeConditionModel
                {

                    chapterIdList = chapterIdList != null ? chapterIdList.OrderBy(o => o).ToList() : null,
                    knowledgeIdList = knowledgeIdList != null ? knowledgeIdList.OrderBy(o => o).ToList() : null,
                    BookId = item.BookId
                };
                LeftConditionVm.SetConditionsForModifyMode(temp);

            }
            UpdateAvailableQuestionCount();
            // After a merge the user must enter the number again, as the merge prompt in
            // CheckConditions warns.
            AddQuestionCount = 0; //合并时将即将加入的题目数设置为 0
            RaisePropertyChanged("ConditionList");
        }


        /// <summary>
        /// 清空当前条件
        /// </summary>
        public void ClearCurrentConditions()
        {
            LeftConditionVm.ClearCurrentConditionsCmd.Execute(null);
            // During loading the count refresh is skipped, because ModifyCondition and
            // MergeConditions run their own refresh.
            if (!_isLoadingCondition)
            {
                UpdateAvailableQuestionCount();
            }
        }

        /// <summary>
        /// 清除全部条件
        /// </summary>
        public void ClearAllConditions()
        {
            // Resets everything: the selection, the refreshed count, the condition list, the total
            // and the save button's visibility.
            LeftConditionVm.ClearCurrentConditionsCmd.Execute(null);
            UpdateAvailableQuestionCount();
            ConditionList.Clear();
            AllQuestionCount = 0;
            SaveButtonVisibility = Visibility.Collapsed;
            RaisePropertyChanged("ConditionList");
        }

        /// <summary>
        /// 从左侧集合中删除一个试题条件
        /// </summary>
        /// <param name="item"></param>
        public void DeleteConditionItem(SmartOrganizeConditionModel item)
        {
            ConditionList.Remove(item);
            RaisePropertyChanged("ConditionList");
            // The collection is set to null and then back, so bound views get two property changes
            // and rebind to the list after the removal.
            var tempConditionList = ConditionList;
            ConditionList = null;
            ConditionList = tempConditionList;
            AllQuestionCount = ConditionList.Sum(conditionModel => conditionModel.QuestionNumber);
        }
        #endregion

        #region Method

        public string GetCurrentBookId()
        {
            // In catalog mode the book chosen in the left control is used. Otherwise the book of
            // the current lesson package in the add-in context is used.
            if (!LeftConditionVm.IsCheckedRadCatalog)
            {
                return ContextService.AddInDataCtx.CurrentLessonPackage.bookId;
            }
            return LeftConditionVm.CurrentBookId;
        }
        public void GotoNextStep(Action<object> callback)
        {
            List<SmartPaperSearchModel> searchModelList = new List<SmartPaperSearchModel>();
            // Each condition is sent as a SmartPaperSearchModel, with searchType "0" for catalog
            // mode and "1" for knowledge mode.
            searchModelList = ConditionList.Select(o => o as SmartPaperSearchModel).ToList();
            GetSmartPaperReq req = new GetSmartPaperReq
            {
                bookId = GetCurrentBookId(),
                searchModelList = searchModelList,
                searchType = LeftConditionVm.IsCheckedRadCatalog ? "0" : "1"
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetSmartPaperReq, GetSmartPaperResp>().GetJsonData(req,
                (b, resp, arg3) =>
                {
                    // On failure the server message is shown and the callback is not called. A
                    // reply without a question list shows "no questions obtained" instead.
                    if (!b)
                    {
                        DispatcherUtils.Invoke(
                            () =>
                                MsgBoxService.ShowMsg(resp.serverResult.resultMessage, MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt,
                                    ShowModes.OK));
                        return;
                    }
                    if (resp == null || resp.paperQuestionList == null)
                    {
                        DispatcherUtils.Invoke(
                                           () => MsgBoxService.ShowMsg("未获取任何试题", MsgButton.OK,
                                               LanguageKeys.GlobalLanguage_Prompt, ShowModes.OK));
                        return;
                    }
                    if (callback != null)
                    {
                        // The callback gets only the returned question list, invoked through
                        // DispatcherUtils.Invoke.
                        DispatcherUtils.Invoke(
                                              () =>
                                              {
                                                  callback(resp.paperQuestionList);
                                              });
                        
                    }

                }, true);
        }

        /// <summary>
        /// 组卷条件的检查
        /// </summary>
        /// <returns> true - 成功 false - 失败 </returns>
        public bool CheckConditions(out SmartOrganizeConditionModel sameItem, SmartOrganizeConditionModel item = null)
        {
            // Pass item when editing an existing condition and null when adding. A false result
            // with sameItem set means the user agreed to merge. A false result with sameItem null
            // means a check failed or the merge was declined.
            sameItem = null;
            if (CollectionUtils.IsEmpty(LeftConditionVm.CurrentConditions))
            {
                MsgBoxService.ShowMsg("请选择章节/知识点", LanguageKeys.GlobalLanguage_Prompt, ShowModes.OK);
                return false;
            }

            // This check may also lower AddQuestionCount to the number of available questions.
            if (!CheckAvailableQuestionCount())
            {
                return false;
            }

            // A duplicate is any other condition whose difficulty id and label id equal the
            // current Degree and LabelInfo Values. The type and the chapter or knowledge lists are
            // not compared.
            sameItem = ConditionList.FirstOrDefault(o => 
                    !Equals(o,item) && Equals(o.difficult, Degree.Value)
                    && Equals(o.deputyQuestionType, LabelInfo.Value));
            if (sameItem != null)
            {
                if (MsgBoxService.ShowMsg("已存在相同组卷条件，是否合并？\n（注：合并后需重新指定题量）", MsgButton.OkCancel, LanguageKeys.GlobalLanguage_Prompt, ShowModes.OK) == MsgResult.Cancel)
                {
                    sameItem = null;
                    return false;
                }
                // Even after the user confirms, false is returned so the caller merges into
                // sameItem instead of adding a new condition.
                return false;
            }
            else
            {
                // When editing, the item's own old number is left out of the sum. For example, a
                // list totalling 95 with the edited item holding 10 gives 85, and adding 20 gives
                // 105, which exceeds 100 and is rejected.
                if ((item == null ? ConditionList.Sum(conditionModel => conditionModel.QuestionNumber) : ConditionList.Where(o => !item.Equals(o)).Sum(conditionModel => conditionModel.QuestionNumber)) +
AddQuestionCount > MaxQuestionCount)
                {
                    MsgBoxService.ShowMsg("请勿添加超过100道试题", LanguageKeys.GlobalLanguage_Prompt, ShowModes.OK);
                    return false;
                }
            }
            return true;
        }


        private bool CheckAvailableQuestionCount()
        {
            try
            {
                int num;
                // A value that does not parse leaves num at 0, so it is treated like zero
                // available questions and the user is prompted.
                int.TryParse(AvailableQuestionCount, out num);
                if (num <=0)
                {
                    
                    MsgBoxService.ShowMsg("请先设置试题数量", LanguageKeys.GlobalLanguage_Prompt,
                        ShowModes.OK);
                    return false;
                }
                // A pending number above the available count is lowered silently instead of
                // rejected. With "12" available and 20 requested, 12 is used and the check passes.
                if (AddQuestionCount > num)
                {
                    AddQuestionCount = num;
                }
            }
            catch (Exception )
            {
                return false;
            }
            return true;
        }
        #endregion 

        #region Request

        /// <summary>
        /// 获取条件组卷所需的 题型-标签对应集合
        /// </summary>
        private void GetTypelevelLabelInfoRequest(string sectionId, string subjectId)
        {
            // The type list is reset before the request, so the selector is empty until the reply
            // arrives.
            DispatcherUtils.Invoke(() => QuestionTypelevelList = new ObservableCollection<ComboBoxItemcs>());
            IService<GetTypeLevelLabelInfoReq, GetTypeLevelLabelInfoResp> service = BusinessLaunchCommonFactory.
              GetInstance().GetJsonDataService<GetTypeLevelLabelInfoReq, GetTypeLevelLabelInfoResp>();

            GetTypeLevelLabelInfoReq req = new GetTypeLevelLabelInfoReq
            {
                SubjectSectionInfo = new SubjectSectionInfo
                {
                    paragraphId = sectionId,
                    subjectId = subjectId
                }
            };
            service.GetJsonData(req, (b, resp, arg3) =>
            {
                // After showing the failure message, the code still reaches the null and empty
                // checks below and returns there when there is nothing to show.
                if (!b)
                {
                    DispatcherUtils.Invoke(
                    () =>
                        MsgBoxService.ShowMsg(resp.serverResult.resultMessage, MsgButton.OK, "",
                            ShowModes.OK));
                }
                if (resp == null || resp.TypeInfoList == null || resp.TypeInfoList.Count <= 0) return;
                // Each type item keeps its full TypeLevelInfo in Other, which
                // UpdateQuestionTypeLevelLabels reads to build the label list.
                var typeItems =
                       resp.TypeInfoList.Select(t => new ComboBoxItemcs(t.TypeLevelName, t.TypeLevelId, t));
                DispatcherUtils.Invoke(
                                       () =>
                                       {
                                           QuestionTypelevelList.AddRange(typeItems);
                                           // Selecting the first type rebuilds the labels, selects
                                           // the first label and may request the count.
                                           TypeLevel = QuestionTypelevelList[0];
                                       });
            }, true);
        }


        /// <summary>
        /// 获取智能组卷  难度对应集合
        /// </summary>
        private void GetDifficultInfoRequest()
        {
            // The list is seeded with an unrestricted entry with a null Value at index 0, before
            // any server degrees.
            DispatcherUtils.Invoke(() => QuestionDegreeList = new ObservableCollection<ComboBoxItemcs>
            {
                new ComboBoxItemcs("不限", null)
            });
            var getDegreeListReq = new GetDegreeListReq
            {
            };
            var getDegreeListRespService =
                BusinessLaunchCommonFactory.
                    GetInstance().GetJsonDataService<GetDegreeListReq, GetDegreeListResp>();
            getDegreeListRespService.GetJsonData(getDegreeListReq,
                (b, resp, arg3) =>
                {
                    // A failed or empty reply is ignored silently, leaving only the unrestricted
                    // entry.
                    if (!b || resp.DegreeList == null || resp.DegreeList.Count <= 0) return;
                    var degreeItems =
                        resp.DegreeList.Select(d => new ComboBoxItemcs(d.degreeName, d.degreeId)).ToList();
                    DispatcherUtils.Invoke(() =>
                    {
                        QuestionDegreeList.AddRange(degreeItems);
                        // The default difficulty is the unrestricted entry at index 0, not the
                        // first degree from the server.
                        Degree = QuestionDegreeList[0];
                    });
                }, true);
        }
        #endregion

    }
}
