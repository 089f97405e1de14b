/*
 * Shows the questions of a paper passed in by the resource player so a single question or paper
 * can be answered freely. SetResourceInfo must run first: it stores the ResourceInfo used for
 * closing, builds the font-size service that the font command calls, and keeps the Reserve
 * question. When the details are a GetPaperInfoResp, PaperLevelConvert turns its paper list into
 * display levels with converted questions. SetPaperDetailBasic then sets the layer controls on
 * PaperInfo. GetDisplayQuestionList later flattens one of those levels into a numbered list, and
 * Dispose drops the messenger registration.
 */
using System;
using AddinService.Attributes.Resource;
using AddinService.EventHandler.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Paper.Function;
using RalmeNix.UIResources;
using MelroRex.LaunchUtils;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using RalmeNix.JsonModel.Interface;
using RalmeNix.Core;
using AddinService.Interface.ResourcePlayer.Service;
using static AddinService.Interface.CoreService;
using System.Windows.Controls;
using System.Linq;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon;
using RalmeNix.Paper.ViewModel.StudentPaperResult;
using RalmeNix.CustomControls;
using Question = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question;

namespace RalmeNix.Paper.ViewModel.StudentAnswerComparison
{
    /// <summary>
    /// Registers the class for the HOTTYPE_SAMLPETRAINQUESTION hot type with client usage and
    /// exercise display.
    /// </summary>
    [ResourceContract(TypeHot = HotType.HOTTYPE_SAMLPETRAINQUESTION, UsageEnvironment = ResourceEnvironment.Client, ShowType = ResourceShowType.EXERCISE)]
    public class FreeChangeQuestionViewModel : ViewModelBase, IResourceViewModel, IResourcePart, IDisposable
    {
        /// <summary>
        /// 试卷信息
        /// </summary>
        public PaperList PaperInfo { get; set; }

        /// <summary>
        /// 资源传过来，重新穿件的试卷
        /// </summary>
        private GetPaperInfoResp PaperInfoResp { get; set; }

        /// <summary>
        /// 当前单独作答的题目
        /// </summary>
        public Question OldQuestion { get; set; }
        
        #region 字体大小改变

        /// <summary>
        /// 字体大小调整服务
        /// </summary>
        private IFontSizeChangeService _fontSizeChangeService;
        /// <summary>
        /// 字体大小调整服务
        /// </summary>
        public IFontSizeChangeService FontSizeChangeService
        {
            get { return _fontSizeChangeService; }
            set
            {
                _fontSizeChangeService = value;
                // Raising the change lets bindings to the service, such as its Visibility, pick up
                // the instance set in SetResourceInfo.
                RaisePropertyChanged("FontSizeChangeService");
            }
        }

        private ICommand _fontSizeChangeCommand;
        /// <summary>
        /// 字体大小改变命令
        /// </summary>
        public ICommand FontSizeChangeCommand
        {
            get
            {
                // The command is created on first access and cached, so every binding gets the
                // same instance.
                return _fontSizeChangeCommand ?? (_fontSizeChangeCommand = new RelayCommand(FontSizeChangeCommand_Execute));
            }
        }

        /// <summary>
        /// 执行字体调整指令
        /// </summary>
        private void FontSizeChangeCommand_Execute()
        {
            // Relies on SetResourceInfo having assigned the service; before that call the property
            // is null.
            FontSizeChangeService.Excute();
        }
        #endregion

        #region 关闭
        private ICommand _closeCommand;
        /// <summary>
        /// 关闭命令
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new RelayCommand(CloseCommand_Execute));
            }
        }

        /// <summary>
        /// 执行关闭命令
        /// </summary>
        private void CloseCommand_Execute()
        {
            // Closing does nothing until SetResourceInfo has stored a ResourceInfo.
            if (this._resourceInfo != null)
            {
                this._resourceInfo.Close();
            }
        }
        #endregion

        public ResourceEnvironment GetEnvironment()
        {
            return ResourceEnvironment.Client;
        }
        /// <summary>
        /// Set by SetResourceInfo and used by CloseCommand to close the resource.
        /// </summary>
        public ResourceInfo _resourceInfo;
        public event CloseEventHandler Close;

        public bool ResourceIsLoaded { get; set; }

        public ResourceLevel Level { get; private set; }

        bool IResourceViewModel.IsNeedDownload()
        {
            // Always reports that the resource needs downloading.
            return true;
        }

        void IDisposable.Dispose()
        {
            // Removes this instance from the MSG_RELEASEHOMEWORKOREXERCISE registrations before
            // forcing a garbage collection.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister
            (
                PaperMsg.MSG_RELEASEHOMEWORKOREXERCISE,
                this
            );
            GC.Collect();
        }
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            this._resourceInfo = resourceInfo;

            FontSizeChangeService = PlayerFactory.GetFontSizeChangeService(resourceInfo);
            // The font-size control is shown only when the resource is used on the client; other
            // environments collapse it.
            FontSizeChangeService.Visibility = resourceInfo.UsageEnvironment == ResourceEnvironment.Client ?Visibility.Visible : Visibility.Collapsed;
            GC.Collect();

            // PaperInfo is replaced on every call, so an early return below leaves an empty paper
            // instead of an earlier one.
            PaperInfo = new PaperList();
            #region 初始化试卷，原始传输试卷数据，复制一份
            // OldQuestion changes only when Reserve is a Question; otherwise it keeps its previous
            // value.
            if (resourceInfo.AddInfo.Reserve is Question)
            {
                OldQuestion = resourceInfo.AddInfo.Reserve as Question;
            }

            if (resourceInfo.ResourceDetails is GetPaperInfoResp)
            {
                var paperInfoResp = resourceInfo.ResourceDetails as GetPaperInfoResp;
                PaperInfoResp = resourceInfo.ResourceDetails as GetPaperInfoResp;
                // An empty or missing paper list returns before Level is set, so Level keeps its
                // earlier or default value.
                if (paperInfoResp.paperList == null || paperInfoResp.paperList.Count <= 0)
                {
                    return;
                }
                if (PaperInfo == null)
                {
                    PaperInfo = new PaperList();
                }
                // The id comes from the first paper only, while the levels of every paper in the
                // list are converted.
                PaperInfo.paperId = paperInfoResp.paperList[0].paperId;
                PaperInfo.paperLevelList = PaperLevelConvert(paperInfoResp.paperList);
                SetPaperDetailBasic();
            }
            #endregion

            Level = resourceInfo.Level;
        }

        /// <summary>
        /// 组装资源返回来的试卷编辑实体
        /// </summary>
        /// <param name="paperList">返回来的试卷数据</param>
        /// <returns></returns>
        private ObservableCollection<PaperLevel> PaperLevelConvert( List<PaperList> paperList)
        {
            ObservableCollection<PaperLevel> paperLevelList = new ObservableCollection<PaperLevel>();

            // Null or empty input gives null rather than an empty collection.
            if ((paperList == null) || (paperList.Count <= 0))
            {
                return null;
            }

            #region 目前版本上只有一个层级，所以暂时之考虑返回一个层级
            // A paper with chapters but no or an empty level list is wrapped in one new level
            // holding one chapter. That chapter collects every chapter's paperQuestionList entries
            // and their questions converted for display. Papers with a level list keep their own
            // levels instead.
            foreach (var paper in paperList)
            {
                if ((paper.paperLevelList == null || paper.paperLevelList.Count <= 0) && (paper.paperChapterList != null) && (paper.paperChapterList.Count > 0))
                {
                    PaperLevel paperLevel = new PaperLevel();
                    paperLevel.paperChapterList = new List<PaperChapterList>();
                    PaperChapterList paperChapterList = new PaperChapterList();
                    paperChapterList.paperQuestionList = new List<PaperQuestionList>();
                    paperChapterList.QuestionList = new ObservableCollection<Question>();
                    paperLevel.paperChapterList.Add(paperChapterList);

                    paperLevelList.Add(paperLevel);

                    foreach (var chapter in paper.paperChapterList)
                    {
                        // The source chapter only gets an empty list here; its converted questions
                        // go into the merged chapter instead.
                        if (chapter.QuestionList == null)
                        {
                            chapter.QuestionList = new ObservableCollection<Question>();
                        }

                        if (chapter.paperQuestionList != null)
                        {
                            foreach (var paperQuestion in chapter.paperQuestionList)
                            {
                                paperChapterList.paperQuestionList.Add(paperQuestion);
                                // Entries keep chapter order, then question order. For example,
                                // chapters with 2 and 3 entries give one merged chapter with 5
                                // entries and 5 converted questions.
                                paperChapterList.QuestionList.Add(StudentPaperResultConvertPaperDetail.PublishAchievementConvertQuestion(paperQuestion, HotType.HOTTYPE_SAMLPETRAINQUESTION));
                            }
                        }
                    }
                }
                else
                {
                    // A paper that has neither levels nor chapters also ends up here and adds
                    // nothing.
                    if ((paper.paperLevelList != null) && (paper.paperLevelList.Count > 0))
                    {
                        foreach (var level in paper.paperLevelList)
                        {
                            // Levels without chapters are left out of the result.
                            if ((level.paperChapterList != null) && (level.paperChapterList.Count > 0))
                            {
                                foreach (var chapter in level.paperChapterList)
                                {
                                    if (chapter.QuestionList == null)
                                    {
                                        chapter.QuestionList = new ObservableCollection<Question>();
                                    }

                                    if (chapter.paperQuestionList != null)
                                    {
                                        foreach (var paperQuestion in chapter.paperQuestionList)
                                        {
                                            // Converted questions are appended to whatever the
                                            // chapter's list already holds.
                                            chapter.QuestionList.Add(StudentPaperResultConvertPaperDetail.PublishAchievementConvertQuestion(paperQuestion, HotType.HOTTYPE_SAMLPETRAINQUESTION));
                                        }
                                    }
                                }

                                // The paper's own level object goes into the result, so the
                                // chapter lists filled above are the ones displayed.
                                paperLevelList.Add(level);
                            }
                        }
                    }
                }
            }
            #endregion

            // The first level is marked selected only when there are at least two; a single level
            // stays unselected.
            if (paperLevelList.Count > 1)
            {
                paperLevelList[0].IsSelectLeveled = true;
            }

            return paperLevelList;
        }

        /// <summary>
        /// 设置试卷显示基础数据
        /// </summary>
        private void SetPaperDetailBasic()
        {
            // With no levels, LayerControlVisibility and the other display fields stay as they
            // were.
            if (PaperInfo.paperLevelList == null || PaperInfo.paperLevelList.Count <= 0)
            {
                return;
            }
            PaperInfo.LayerControlVisibility = Visibility.Collapsed;
            // With two or more levels, the layer control is shown and Percent comes from the first
            // level's accuracy, or "0" when that is empty. The back label names the second level:
            // for levels "A" and "B" it is the AdvanceTo text followed by “B”.
            if (PaperInfo.paperLevelList != null && PaperInfo.paperLevelList.Count > 1)
            {
                PaperInfo.LayerControlVisibility = Visibility.Visible;
                PaperInfo.LayerControlVisibility = Visibility.Visible;
                PaperInfo.Percent = PaperInfo.paperLevelList[0].accuracy;
                if (string.IsNullOrEmpty(PaperInfo.paperLevelList[0].accuracy))
                {
                    PaperInfo.Percent = "0";
                }
                PaperInfo.BackHierarchyName = LanguageFactory.LanguageKeys.GlobalLanguage_AdvanceTo + "“" + PaperInfo.paperLevelList[1].levelName + "”";
                PaperInfo.paperLevelList[0].IsSelectLeveled = true;
            }
        }

        /// <summary>
        /// 获取当前选中的试题列表
        /// </summary>
        /// <param name="paperLevel"></param>
        /// <returns></returns>
        public ObservableCollection<Question> GetDisplayQuestionList(PaperLevel paperLevel)
        {
            ObservableCollection<Question> displayQuestionList = new ObservableCollection<Question>();

            // A null level gives an empty list, not null.
            if (paperLevel == null)
            {
                return displayQuestionList;
            }
            int questionSeq = 0;
            // Levels built by PaperLevelConvert always have a chapter list and a non-null
            // QuestionList per chapter, which this loop depends on.
            foreach (var chapter in paperLevel.paperChapterList)
            {
                foreach (var question in chapter.QuestionList)
                {
                    // Numbering starts at 1 on each call and runs on across chapters, and null
                    // entries use no number. For example, chapter one [q, null, q] and chapter two
                    // [q] give 1, 2, 3.
                    if (question != null)
                    {   
                        questionSeq++;
                        // The sequence is written onto the shared question objects themselves, and
                        // invariant culture keeps the digits plain.
                        question.questionsequence = questionSeq.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        displayQuestionList.Add(question);
                    }
                }       
            }

            return displayQuestionList;
        }
    }
}
