/*
 * Resource view model that receives a paper response through SetResourceInfo and turns it into
 * PaperInfo for display. PaperLevelConvert merges the levels of every paper in the response into
 * one list. A paper that has chapters but no levels is folded into a single level.
 * SetPaperDetailBasic then sets up the level controls and fills DisplayQuestions from the first
 * level through GetDisplayQuestionList, which numbers the converted questions. Dispose unregisters
 * this instance from the messenger.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.Resource.Other;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Question.QuestionManager.Converters;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.UIResources.Controls;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using static RalmeNix.Paper.Language.LanguageFactory;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using System.Linq;
using GlobalLanguageFactory = RalmeNix.GlobalLanguage.LanguageFactory;
using Question = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question;

namespace RalmeNix.Paper.ViewModel.PaperViewModel.PrepareCenter {
    /// <summary>
    /// 试卷教师端ViewModel
    /// </summary>
    [ResourceContract(TypeHot = HotType.备课,
        UsageEnvironment = ResourceEnvironment.教师互联网,
        ShowType = ResourceShowType.PDF)]
    [ResourceContract(TypeHot = HotType.TestPaper, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Edit)]
    public class PreparePaperDetailViewModel : ViewModelBase, IResourceViewModel {
        /// <summary>
        /// 试卷信息
        /// </summary>
        private PaperList _paperInfo;

        public PaperList PaperInfo {
            get { return _paperInfo; }
            set {
                _paperInfo = value;
                RaisePropertyChanged("PaperInfo");
            }
        }

        /// <summary>
        /// Holds the response object exactly as it was passed in, next to the converted PaperInfo.
        /// </summary>
        private GetPaperInfoResp PaperInfoResp { get; set; }

        #region 资源接口方法

        /// <summary>
        /// Returns this one environment whichever of the two ResourceContract attributes applies.
        /// </summary>
        public ResourceEnvironment GetEnvironment() {
            return ResourceEnvironment.教师互联网;
        }

        public bool ResourceIsLoaded { get; set; }

        /// <summary>
        /// Assigned only at the end of SetResourceInfo, so it stays unchanged when that method
        /// returns early for an empty paper list.
        /// </summary>
        public ResourceLevel Level { get; private set; }

        bool IResourceViewModel.IsNeedDownload() {
            return true;
        }

        /// <summary>
        /// 释放资源锁定
        /// </summary>
        void IDisposable.Dispose() {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(PaperMsg.MSG_RELEASEHOMEWORKOREXERCISE, this);
            GC.Collect();
        }
        #endregion

        /// <summary>
        /// PaperInfo is replaced with an empty PaperList first. Details of another type, or a
        /// response with no papers, therefore leave an empty paper rather than the previous one.
        /// The id comes from the first paper only, while the levels come from all papers.
        /// </summary>
        public void SetResourceInfo(ResourceInfo resourceInfo) {
            GC.Collect();
            PaperInfo = new PaperList();
            if (resourceInfo.ResourceDetails is GetPaperInfoResp) {
                var paperInfoResp = resourceInfo.ResourceDetails as GetPaperInfoResp;
                PaperInfoResp = resourceInfo.ResourceDetails as GetPaperInfoResp;
                if (paperInfoResp.paperList == null || paperInfoResp.paperList.Count <= 0) {
                    return;
                }
                if (PaperInfo == null)
                    PaperInfo = new PaperList();
                PaperInfo.paperId = paperInfoResp.paperList[0].paperId;
                PaperInfo.paperLevelList = PaperLevelConvert(paperInfoResp.paperList);
                SetPaperDetailBasic();
            }
            Level = resourceInfo.Level;
        }

        /// <summary>
        /// 转换数据
        /// </summary>
        /// <param name="paperList"></param>
        /// <returns></returns>
        private ObservableCollection<PaperLevel> PaperLevelConvert(List<PaperList> paperList) {
            // Returns null, not an empty collection, for a null or empty list; SetResourceInfo has
            // already returned in that case.
            if (paperList == null || paperList.Count <= 0) {
                return null;
            }
            var paperLevelList = new ObservableCollection<PaperLevel>();
            foreach (var paperList1 in paperList) {
                // A non-null but empty paperLevelList is treated the same as no levels.
                if ((paperList1.paperLevelList == null || paperList1.paperLevelList.Count <= 0) && paperList1.paperChapterList != null && paperList1.paperChapterList.Count > 0) {
                    // Builds one level holding one chapter, then copies the questions of every
                    // chapter into it in order, skipping chapters whose question list is null. For
                    // example, chapters with 2 and 3 questions give one chapter of 5.
                    var paperLevel = new PaperLevel();
                    paperLevel.paperChapterList = new List<PaperChapterList>();
                    var paperChapterList = new PaperChapterList();
                    paperChapterList.paperQuestionList = new List<PaperQuestionList>();
                    paperLevel.paperChapterList.Add(paperChapterList);
                    paperLevelList.Add(paperLevel);
                    foreach (var chapterList in paperList1.paperChapterList) {
                        if (chapterList.paperQuestionList != null) {
                            foreach (var paperQuestionList in chapterList.paperQuestionList) {
                                paperChapterList.paperQuestionList.Add(paperQuestionList);
                            }
                        }
                    }
                    continue;
                }
                // Levels are appended as the same objects, in paper order.
                if (paperList1.paperLevelList != null && paperList1.paperLevelList.Count > 0) {
                    foreach (var paperLevel in paperList1.paperLevelList) {
                        paperLevelList.Add(paperLevel);
                    }
                }

            }
            // Marks the first level selected only when there are at least two. For example, two
            // papers with one level each give two levels, and the first is selected.
            if (paperLevelList.Count > 1) {
                paperLevelList[0].IsSelectLeveled = true;
            }
            return paperLevelList;
        }

        private void SetPaperDetailBasic() {
            if (PaperInfo.paperLevelList == null || PaperInfo.paperLevelList.Count <= 0) {
                return;
            }
            // The level controls start collapsed and become visible only for two or more levels; a
            // single level keeps them collapsed.
            PaperInfo.LayerControlVisibility = Visibility.Collapsed;
            if (PaperInfo.paperLevelList != null && PaperInfo.paperLevelList.Count > 1) {
                PaperInfo.LayerControlVisibility = Visibility.Visible;
                PaperInfo.LayerControlVisibility = Visibility.Visible;

                // The percent starts from the first level's accuracy; null or empty becomes "0".
                PaperInfo.Percent = PaperInfo.paperLevelList[0].accuracy;
                if (string.IsNullOrEmpty(PaperInfo.paperLevelList[0].accuracy)) {
                    PaperInfo.Percent = "0";
                }
                // Labels the next step with the second level's name in curly quotes. For levels
                // "Basic" and "Advanced", the label is the advance text followed by “Advanced”.
                PaperInfo.BackHierarchyName = GlobalLanguageFactory.LanguageKeys.GlobalLanguage_AdvanceTo + "“" + PaperInfo.paperLevelList[1].levelName + "”";
                PaperInfo.paperLevelList[0].IsSelectLeveled = true;
            }
            // Runs for one level as well as for several, so DisplayQuestions reflects the first
            // level whenever any level exists.
            PaperInfo.DisplayQuestions = GetDisplayQuestionList(PaperInfo.paperLevelList[0]);
        }

        /// <summary>
        /// Returns an empty collection, never null, for a null level or chapter list; chapters
        /// without a question list and null questions are skipped. Numbers count only questions
        /// that the converter returns. For example, with three questions where the second converts
        /// to null, the other two get 1 and 2.
        /// </summary>
        public ObservableCollection<Question> GetDisplayQuestionList(PaperLevel paperLevel) {
            ObservableCollection<Question> oQuestionList = new ObservableCollection<Question>();
            if (paperLevel == null || paperLevel.paperChapterList == null) {
                return oQuestionList;
            }
            int iPaperSequence = 0;
            foreach (var paperChapterList in paperLevel.paperChapterList) {
                if (paperChapterList.paperQuestionList == null) {
                    continue;
                }
                foreach (var paperQuestionList in paperChapterList.paperQuestionList) {
                    if (paperQuestionList == null) {
                        continue;
                    }
                    var question = QuestionModelConverter.PublishConvertQuestion(paperQuestionList);
                    if (question != null) {
                        iPaperSequence++;
                        question.questionsequence = iPaperSequence.ToString();
                        oQuestionList.Add(question);
                    }
                }
            }
            return oQuestionList;
        }
    }
}
