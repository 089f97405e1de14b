/*
 * Sets up the side panel for editing a paper resource. SetResourceInfo is the entry point: from
 * the resource's TypeHot it sets one mode flag (create paper or game exercise, modify paper,
 * modify game exercise, or smart organize) and may overwrite the resource title with a generated
 * default. It then builds the child view models that mode needs and ends by calling Rename, so the
 * selected publish view model's Paper carries that title. Each publish view model gets
 * RefreshTitleName as its save-as callback, which passes the new name through UpdateTitleAction to
 * the host. Rename chooses its target from the flags SetResourceInfo sets, so it depends on
 * SetResourceInfo having run first.
 */
using System;
using System.Windows;
using AddinService.Enum.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Model.Resource;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using RalmeNix.JsonModel.Paper;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Paper.ViewModel.GameExerciseViewModel.PrepareCenter;
using RalmeNix.Paper.ViewModel.PaperViewModel.PrepareCenter;
using RalmeNix.Paper.ViewModel.SelectQuestionViewModel;
using RalmeNix.Paper.ViewModel.SmartOrganizePaper;

namespace RalmeNix.Paper.ViewModel
{
    /// <summary>
    /// 侧边面板
    /// </summary>
    [AddinService.Attributes.Resource.ResourceContract(TypeHot = AddinService.Enum.Resource.HotType.CreateTestPaper, UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.Paper, ShowType = AddinService.Enum.Resource.ResourceShowType.Edit)]
    [AddinService.Attributes.Resource.ResourceContract(TypeHot = AddinService.Enum.Resource.HotType.SmartPaper, UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.Paper, ShowType = AddinService.Enum.Resource.ResourceShowType.Edit)]
    [AddinService.Attributes.Resource.ResourceContract(TypeHot = AddinService.Enum.Resource.HotType.Essay, UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.Free, ShowType = AddinService.Enum.Resource.ResourceShowType.None)]
    public class PaperPanelControlViewModel : ViewModelBase, IResourceViewModel, IRename, IResourceTitleAction
    {
        /// <summary>
        /// Set to true only when a create-paper resource carries the reserve marker
        /// "GoCreateEnglishCommposition"; nothing in this class clears it, and
        /// GetIsGoCreateEnglishCommposition reads it.
        /// </summary>
        private bool _isGoEnglishCommposition;

        /// <summary>
        /// 查询试题
        /// </summary>
        private QueryQuestionViewModel _queryQuestionVm;

        /// <summary>
        /// 智能组卷条件
        /// </summary>
        private SmartOrganizeConditionsViewModel _smartOrganizeConditionsVm;

        /// <summary>
        /// 发布试卷
        /// </summary>
        private PublishPaperViewModel _publishPaperVm;

        /// <summary>
        /// 发布游戏习题
        /// </summary>
        private PublishGameExerciseViewModel _publishGameExerciseVm = null;

        /// <summary>
        /// 资源信息
        /// </summary>
        public ResourceInfo _resourceInfo;

        /// <summary>
        /// 查询试题
        /// </summary>
        public QueryQuestionViewModel QueryQuestionVm
        {
            get { return _queryQuestionVm; }
            set
            {
                _queryQuestionVm = value;
                RaisePropertyChanged("QueryQuestionVm");
            }
        }
        /// <summary>
        /// 智能组卷条件
        /// </summary>
        public SmartOrganizeConditionsViewModel SmartOrganizeConditionsVm
        {
            get { return _smartOrganizeConditionsVm; }
            set
            {
                _smartOrganizeConditionsVm = value;
                RaisePropertyChanged("SmartOrganizeConditionsVm");
            }
        }

        /// <summary>
        /// 发布试卷
        /// </summary>
        public PublishPaperViewModel PublishPaperVm
        {
            get { return _publishPaperVm; }
            set
            {
                _publishPaperVm = value;
                RaisePropertyChanged("PublishPaperVm");
            }
        }

        /// <summary>
        /// 发布游戏习题
        /// </summary>
        public PublishGameExerciseViewModel PublishGameExerciseVm
        {
            get { return _publishGameExerciseVm; }
            set
            {
                _publishGameExerciseVm = value;
                RaisePropertyChanged("PublishGameExerciseVm");
            }
        }



        /// <summary>
        /// 查询试题
        /// </summary>
        private bool _isQueryQuestion;

        /// <summary>
        /// 查询试题
        /// </summary>
        public bool IsQueryQuestion
        {
            get { return _isQueryQuestion; }
            set
            {
                _isQueryQuestion = value;
                RaisePropertyChanged("IsQueryQuestion");
            }
        }

        /// <summary>
        /// 编辑试卷
        /// </summary>
        private bool _isModifyPaper;

        /// <summary>
        /// 编辑试卷
        /// </summary>
        public bool IsModifyPaper
        {
            get { return _isModifyPaper; }
            set
            {
                _isModifyPaper = value;
                RaisePropertyChanged("IsModifyPaper");
            }
        }


        /// <summary>
        /// 编辑游戏习题
        /// </summary>
        private bool _isModifyGameExercise;

        /// <summary>
        /// 编辑游戏习题
        /// </summary>
        public bool IsModifyGameExercise
        {
            get { return _isModifyGameExercise; }
            set
            {
                _isModifyGameExercise = value;
                RaisePropertyChanged("IsModifyGameExercise");
            }
        }

        /// <summary>
        /// 是否是新建试卷
        /// </summary>
        public bool IsCreatePaper { get; set; }

        /// <summary>
        /// 保存之前的试卷标题
        /// </summary>
        public string oldPaperTitle { get; set; }

        /// <summary>
        /// 是否是智能组卷
        /// </summary>
        public bool IsSmartOrganizePaper { get; set; }

        /// <summary>
        /// 设置界面的展示
        /// </summary>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            _resourceInfo = resourceInfo;
            // On null input the stored field is still replaced with null before returning, but no
            // flags or child view models change and Rename is not called.
            if (_resourceInfo == null)
            {
                return;
            }

            // In the create branch IsQueryQuestion is always set to true, so the query-question
            // setup below always runs here.
            if (_resourceInfo.TypeInfo.TypeHot == HotType.CreateTestPaper)
            {
                //新建试卷
                IsQueryQuestion = true;
                IsCreatePaper = true;
                // The default title joins the localized paper text, the date and the time, e.g.
                // "<paper text>-20240305-1405" at 14:05. It is written into the caller's
                // ResourceInfo, so the host sees the same title.
                resourceInfo.Title = LanguageKeys.GlobalLanguage_TestPaper + "-" + DateTime.Now.ToString("yyyyMMdd") + "-" + DateTime.Now.ToString("HHmm");

                // Reserve is compared through its ToString text. Either game-exercise marker turns
                // this create request into the game-exercise flow: a game-exercise title replaces
                // the paper title, and IsCreatePaper becomes false, so PublishGameExerciseVm is
                // built below instead of PublishPaperVm.
                if (_resourceInfo != null && _resourceInfo.AddInfo != null && _resourceInfo.AddInfo.Reserve != null)
                {
                    if (_resourceInfo.AddInfo.Reserve.ToString() == "GameExercise" || _resourceInfo.AddInfo.Reserve.ToString() == "HomeWorkGameExercise")
                    {
                        resourceInfo.Title = LanguageKeys.GlobalLanguage_GameExercise + "-" + DateTime.Now.ToString("yyyyMMdd") + "-" + DateTime.Now.ToString("HHmm");
                        IsCreatePaper = false;
                        // oldPaperTitle is recorded only on this game-exercise path.
                        oldPaperTitle = resourceInfo.Title;
                    }

                    // The English-composition marker only sets its flag; IsCreatePaper stays true,
                    // so the normal paper flow still follows.
                    if (_resourceInfo.AddInfo.Reserve.ToString() == "GoCreateEnglishCommposition")
                    {
                        _isGoEnglishCommposition = true;
                    }
                }

                if (IsQueryQuestion)
                {
                    // The query view model shares this panel's OwnWindowService, so any windows it
                    // opens have the same owner.
                    QueryQuestionVm = new QueryQuestionViewModel
                    {
                        OwnWindowService = OwnWindowService
                    };
                    // For papers the game-template search is hidden and question import is shown;
                    // for game exercises it is the other way round.
                    QueryQuestionVm.QueryGameTemplateVisibility = IsCreatePaper
                        ? Visibility.Collapsed
                        : Visibility.Visible;

                    QueryQuestionVm.ImportQuestionButtonVisibility = IsCreatePaper
                        ? Visibility.Visible
                        : Visibility.Collapsed;

                    QueryQuestionVm.IsCreateGameExercise = !IsCreatePaper;

                    if (!IsCreatePaper)
                    {
                        // The game-template list is loaded only for game exercises, since papers
                        // never show the template search.
                        QueryQuestionVm.QueryGameTemplateVm = new QueryGameTemplateViewModel();
                        QueryQuestionVm.QueryGameTemplateVm.GetGameTemplateList();
                    }
                    QueryQuestionVm.IsCreatePaper = IsCreatePaper;
                    QueryQuestionVm.SelectQuestionNumberStatisticsVm.GameTemplateInfoVisibility = IsCreatePaper ? Visibility.Collapsed : Visibility.Visible;
                }

                // Exactly one publish view model is built on the create path, chosen by
                // IsCreatePaper.
                if (IsCreatePaper)
                {
                    PublishPaperVm = new PublishPaperViewModel();
                    PublishPaperVm.PaperSaveAsComplete = RefreshTitleName;
                    // The create and smart branches pass the resource by setting the child's
                    // public field. The modify branches call the child's SetResourceInfo instead.
                    PublishPaperVm._resourceInfo = _resourceInfo;
                    PublishPaperVm.RepalceQuestionButtonsVisible = Visibility.Visible;
                }
                else
                {
                    PublishGameExerciseVm = new PublishGameExerciseViewModel();
                    PublishGameExerciseVm.GameExerciseSaveAsComplete = RefreshTitleName;
                    PublishGameExerciseVm._resourceInfo = resourceInfo;
                }

            }
            //修改试卷
            else if (_resourceInfo.TypeInfo.TypeHot == HotType.ModifyTestPaper)
            {
                // Modifying a paper builds no query view model. Loading the existing paper is left
                // to PublishPaperViewModel.SetResourceInfo.
                IsModifyPaper = true;
                PublishPaperVm = new PublishPaperViewModel();
                PublishPaperVm.PaperSaveAsComplete = RefreshTitleName;
                PublishPaperVm.RepalceQuestionButtonsVisible = Visibility.Visible;
                PublishPaperVm.SetResourceInfo(resourceInfo);

            }
            //编辑游戏习题
            else if (_resourceInfo.TypeInfo.TypeHot == HotType.ModifyGameExercise)
            {
                // No paper flag is set here, so Rename later writes the title to
                // PublishGameExerciseVm.
                IsModifyGameExercise = true;
                PublishGameExerciseVm = new PublishGameExerciseViewModel();
                PublishGameExerciseVm.GameExerciseSaveAsComplete = RefreshTitleName;
                PublishGameExerciseVm.SetResourceInfo(resourceInfo);

            }
            //智能组卷
            else if (_resourceInfo.TypeInfo.TypeHot == HotType.SmartPaper)
            {
                // Smart organizing uses the same generated paper title format as the create
                // branch, plus a conditions view model and the smart-organize buttons on the
                // publish panel.
                IsSmartOrganizePaper = true;
                resourceInfo.Title = LanguageKeys.GlobalLanguage_TestPaper + "-" + DateTime.Now.ToString("yyyyMMdd") + "-" + DateTime.Now.ToString("HHmm");

                SmartOrganizeConditionsVm = new SmartOrganizeConditionsViewModel();

                PublishPaperVm = new PublishPaperViewModel();
                PublishPaperVm.SmartOrganizeButtonsVisible = Visibility.Visible;
                PublishPaperVm.RepalceQuestionButtonsVisible = Visibility.Visible;
                PublishPaperVm.PaperSaveAsComplete = RefreshTitleName;
                PublishPaperVm._resourceInfo = _resourceInfo;
            }
            // Modify branches keep the resource's existing title. Other types, such as Essay, set
            // no flag, so Rename takes its game-exercise branch and writes nothing unless
            // PublishGameExerciseVm already exists.
            Rename(resourceInfo.Title);
        }

        /// <summary>
        /// 是否需要下载
        /// </summary>
        /// <returns></returns>
        public bool IsNeedDownload()
        {
            // Always returns false, so this panel never asks for a download.
            return false;
        }

        /// <summary>
        ///刷新标题
        /// </summary>
        /// <param name="name"></param>
        public void RefreshTitleName(string name)
        {
            // Publish view models call this after a save-as. It forwards the new name so the
            // host's title display updates.
            OnUpdateTitleAction(name);
        }

        #region IResourceTitleAction : 接口实现

        public Action<string> UpdateTitleAction { get; set; }

        public void OnUpdateTitleAction(string title)

        {
            // If no host has attached a handler, title updates are silently dropped.
            if (UpdateTitleAction != null)
            {
                UpdateTitleAction(title);
            }
        }


        #endregion
        /// <summary>
        /// Titles are limited to a fixed 50; MaxLength always returns this value.
        /// </summary>
        private const int DefaultMaxLength = 50;
        public int MaxLength
        {
            get { return DefaultMaxLength; }
        }

        /// <summary>
        /// 选题界面设置标题
        /// </summary>
        /// <param name="newName"></param>
        public void Rename(string newName)
        {
            // Any of the three paper modes sends the title to the paper publish view model; every
            // other case goes to the game-exercise one.
            if (IsCreatePaper || IsModifyPaper || IsSmartOrganizePaper)
            {
                if (PublishPaperVm != null)
                {
                    // A PaperModel is created on demand so a title can be stored before any paper
                    // content exists. An existing Paper only has its title replaced.
                    if (PublishPaperVm.Paper == null)
                    {
                        PublishPaperVm.Paper = new PaperModel();
                    }

                    PublishPaperVm.Paper.title = newName;
                }
            }
            else
            {
                if (PublishGameExerciseVm != null)
                {
                    if (PublishGameExerciseVm.Paper == null)
                    {
                        PublishGameExerciseVm.Paper = new PaperModel();
                    }
                    PublishGameExerciseVm.Paper.title = newName;
                }
            }

        }


        /// <summary>
        /// This class never assigns the field, so it holds the enum default, Visible, until a
        /// caller or binding sets it.
        /// </summary>
        private Visibility _renameVisiable;
        public Visibility RenameVisiable
        {
            get
            {
                return _renameVisiable;
            }
            set
            {
                _renameVisiable = value;
                RaisePropertyChanged("RenameVisiable");
            }
        }

        /// <summary>
        /// Lets the host check, after SetResourceInfo, whether the create request carried the
        /// English-composition marker.
        /// </summary>
        public bool GetIsGoCreateEnglishCommposition()
        {
            return _isGoEnglishCommposition;
        }
    }
}
