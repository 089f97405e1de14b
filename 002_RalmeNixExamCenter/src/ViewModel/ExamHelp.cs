/*
 * Static helpers that reshape paper data between the detail form of a loaded paper and the
 * PaperModel used for editing. PaperDetailConvertPaperEdit copies the scalar fields and question
 * lists, then builds levels through ConvertPaperLevel. ConvertPaperLevel calls ConvertPaperchapter
 * for each level, which passes the level's questions to ConvertQuestionList, which calls
 * ChildPaperSubQuestionConvert for each question. A question belongs to a level when its LevelId
 * string equals that level's order string. PaperDetailConvert flattens a level tree into a paper's
 * question lists, and IsPaperEdit compares two papers to decide whether anything changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using RalmeNix.LaunchMVVM.Collection;
using RalmeNix.CommonUIControl.QuestionControl.Core;
using RalmeNix.JsonModel.Paper;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Question;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.LaunchMVVM.Model;
using PaperLevel = RalmeNix.JsonModel.Paper.PaperLevel;

namespace RalmeNix.ExamCenter.ViewModel
{
    public class ExamHelp
    {
        /// <summary>
        ///     试卷详情转试卷预览Model
        /// </summary>
        /// <param name="paperInfo"></param>
        /// <param name="paperLevels"></param>
        public static void PaperDetailConvert(PaperList paperInfo,
            ObservableCollection<PaperLevel> paperLevels)
        {
            // Null or empty input returns at once and leaves paperInfo untouched, including its
            // existing AllQuestionList.
            if (paperInfo == null || paperLevels == null || paperLevels.Count <= 0)
            {
                return;
            }
            // AllQuestionList is replaced on every call, but DisplayQuestions is not cleared.
            // Questions are therefore appended after whatever it already holds, and a second call
            // repeats them in DisplayQuestions only.
            paperInfo.AllQuestionList = new AsyncObservableCollection<Question>();
            foreach (PaperLevel paperLevel in paperLevels)
            {
                if (paperLevel.paperChapterList != null && paperLevel.paperChapterList.Count > 0)
                {
                    foreach (PaperChapter paperPart in paperLevel.paperChapterList)
                    {
                        if (paperPart.DisplayQuestions != null && paperPart.DisplayQuestions.Count > 0)
                        {
                            foreach (Question item in paperPart.DisplayQuestions)
                            {
                                // Order follows level, then chapter, then the chapter's display
                                // order. Levels or chapters whose lists are null or empty are
                                // skipped.
                                paperInfo.AllQuestionList.Add(item);
                                paperInfo.DisplayQuestions.Add(item);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     资源转试卷
        /// </summary>
        /// <param name="resourceInfo"></param>
        /// <returns></returns>
        public static PaperModel ResourceToPaper(resource resourceInfo)
        {
            // Field-by-field copy in which sectionId becomes paragraphId, resourcesId becomes
            // paperId and createName becomes createUser. Every other PaperModel field keeps its
            // default, and resourceInfo must be non-null.
            var paper = new PaperModel
            {
                share = resourceInfo.shareRange,
                paragraphId = resourceInfo.sectionId,
                subjectId = resourceInfo.subjectId,
                grade = resourceInfo.grade,
                term = resourceInfo.term,
                paperId = resourceInfo.resourcesId,
                title = resourceInfo.resourcesName,
                createUser = resourceInfo.createName
            };
            return paper;
        }

        public static PaperModel PaperDetailConvertPaperEdit(PaperList paper)
        {
            // Builds an editable PaperModel from a loaded paper, which must be non-null. Several
            // fields are renamed on the way: section becomes paragraphId, publishVersion becomes
            // editionTypeId and creatorId becomes createUser.
            var oldPaper = new PaperModel();
            oldPaper.paperId = paper.paperId;
            oldPaper.autoGroupId = paper.autoGroupId;
            oldPaper.wordPath = paper.wordPath;
            oldPaper.isAllowDownload = paper.isAllowDownload;
            oldPaper.paperCode = paper.paperCode;
            oldPaper.grade = paper.grade;
            oldPaper.paragraphId = paper.section;
            oldPaper.share = paper.share;
            oldPaper.status = paper.status;
            oldPaper.subjectId = paper.subjectId;
            oldPaper.term = paper.term;
            oldPaper.title = paper.title;
            oldPaper.totalScore = paper.totalScore;
            // A null or empty total score is stored as "0".
            if (string.IsNullOrEmpty(oldPaper.totalScore))
            {
                oldPaper.totalScore = "0";
            }
            oldPaper.avgDegree = paper.avgDegree;
            oldPaper.excellentScore = paper.excellentScore;
            oldPaper.keyword = paper.keyword;
            oldPaper.editionTypeId = paper.publishVersion;
            oldPaper.passScore = paper.passScore;
            oldPaper.type = paper.type;
            oldPaper.useTime = paper.useTime;
            oldPaper.version = paper.version;
            oldPaper.createUser = paper.creatorId;
            oldPaper.isAllowEdit = paper.isAllowEdit;
            // The question lists are copied into new collections, so adding or removing items on
            // the edit model leaves the source paper's lists unchanged. The Question objects
            // themselves are shared between both.
            oldPaper.LevelQuestions = new AsyncObservableCollection<Question>();
            if (paper.AllQuestionList != null && paper.AllQuestionList.Any())
            {
                foreach (Question qs in paper.AllQuestionList)
                {
                    oldPaper.LevelQuestions.Add(qs);
                }
            }
            oldPaper.DisplayQuestions = new AsyncObservableCollection<Question>();
            if (paper.DisplayQuestions != null && paper.DisplayQuestions.Any())
            {
                foreach (Question qs in paper.DisplayQuestions)
                {
                    oldPaper.DisplayQuestions.Add(qs);
                }
            }
            PaperLevel level;
            // A paper without levels gets one synthetic level with order "1". It is named from the
            // localized layer label plus Numeral value 1, is not selected, and its chapters are
            // built from the questions whose LevelId is "1".
            if (paper.paperLevelList == null || paper.paperLevelList.Count <= 0)
            {
                oldPaper.paperLevelList = new ObservableCollection<PaperLevel>();
                level = new PaperLevel
                {
                    levelName =
                        GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Layer") +
                        (Numeral) Enum.Parse(typeof (Numeral), 1.ToString(CultureInfo.InvariantCulture)),
                    levelOrder = "1",
                    IsEdit = false,
                    IsSelectLeveled = false,
                    IsLoadAdd = true,
                    paperChapterList = ConvertPaperchapter(oldPaper,
                        paper.paperChapterList, paper.AllQuestionList, "1")
                };
                oldPaper.paperLevelList.Add(level);
            }
            else
            {
                // When levels exist, each level's chapters are built from AllQuestionList filtered
                // by that level's levelOrder.
                oldPaper.paperLevelList = ConvertPaperLevel(oldPaper, paper.paperLevelList, paper.AllQuestionList);
            }
            return oldPaper;
        }
        //试卷层级转换
        public static ObservableCollection<PaperLevel> ConvertPaperLevel(PaperModel addpaperinfo,
            ObservableCollection<RalmeNix.JsonModel.Paper.GetPaperInfo.PaperLevel> paperLevels, ObservableCollection<Question> allQuestionList)
        {
            // Converts each source level, copying accuracy, name, order and response rate, then
            // marks the first result as selected. paperLevels must be non-empty; the caller in
            // this file checks Count > 0 before it calls here.
            var paperLevellist = new ObservableCollection<PaperLevel>();
            foreach (RalmeNix.JsonModel.Paper.GetPaperInfo.PaperLevel paperLevel in paperLevels)
            {
                var model = new PaperLevel
                {
                    accuracy = paperLevel.accuracy,
                    levelName = paperLevel.levelName,
                    levelOrder = paperLevel.levelOrder,
                    responseRate = paperLevel.responseRate,
                    paperChapterList = new List<PaperChapter>()
                };
                // The level's order string doubles as the levelId that picks its questions. For
                // example, levelOrder "2" collects the questions whose LevelId is "2".
                model.paperChapterList = ConvertPaperchapter(addpaperinfo,
                    paperLevel.paperChapterList, allQuestionList, model.levelOrder);
                paperLevellist.Add(model);
            }
            paperLevellist[0].IsSelectLeveled = true;
            return paperLevellist;
        }

        //试卷题型转换
        public static List<PaperChapter> ConvertPaperchapter(PaperModel addpaperinfo,
            List<PaperChapterList> paperchaptelist, ObservableCollection<Question> allQuestionList,
            string levelId)
        {
            // Only the first source chapter is read. Its name and score describe a single output
            // chapter numbered "1", which holds every question of the level however many chapters
            // the source had. Null or empty chapters, or a null question list, give an empty list.
            var temppaperchapterlist = new List<PaperChapter>();
            if (paperchaptelist == null || paperchaptelist.Count <= 0 || allQuestionList == null)
            {
                return temppaperchapterlist;
            }
            PaperChapterList paperchapter = paperchaptelist[0];
            var tempmodel = new PaperChapter();
            tempmodel.paperQuestionList = new List<PaperQuestion>();
            tempmodel.partName = paperchapter.chapterName;
            tempmodel.partNo = "1";
            // This preset score survives only when the level has no matching questions. Otherwise
            // ConvertQuestionList overwrites it with the sum of the question scores.
            if (string.IsNullOrEmpty(paperchapter.chapterScore))
            {
                tempmodel.partScore = "0";
            }
            else
            {
                tempmodel.partScore = paperchapter.chapterScore;
            }
            List<Question> tempquestionlist =
                allQuestionList.Where(o => o.LevelId == levelId).ToList();
            ConvertQuestionList(addpaperinfo, tempquestionlist, levelId, tempmodel);
            temppaperchapterlist.Add(tempmodel);
            return temppaperchapterlist;
        }

        /// <summary>
        ///     试卷题目转换
        /// </summary>
        /// <param name="addpaperinfo"></param>
        /// <param name="allQuestionList"></param>
        /// <param name="levelId"></param>
        /// <param name="chapter"></param>
        /// <param name="isGamePaperConvert">是否为题目预览小游戏转换试卷结构</param>
        public static void ConvertQuestionList(PaperModel addpaperinfo,
            List<Question> allQuestionList, string levelId, PaperChapter chapter, bool isGamePaperConvert = false)
        {
            // Appends one PaperQuestion per question to chapter.paperQuestionList, which must
            // already exist, and sets chapter.partScore to the sum of defaultscore. For example,
            // scores 2.5 and 5 give sequences "1" and "2" and partScore "7.5". A null chapter or
            // an empty list returns before partScore is touched.
            if (chapter == null)
            {
                return;
            }
            if (allQuestionList == null || allQuestionList.Count < 1)
            {
                return;
            }
            double partscore = 0;
            //当前题型分数
            int questionorder = 1;
            //题目排序
            foreach (Question question in allQuestionList)
            {
                var paperquestion = new PaperQuestion();
                paperquestion.questionId = question.questionid;
                paperquestion.questionScore = question.defaultscore.ToString(CultureInfo.InvariantCulture);
                paperquestion.questionSequence = questionorder.ToString();
                paperquestion.typeLevel = question.typelevel;
                paperquestion.typeLevelName = string.IsNullOrEmpty(question.typelevelname)
                    ? ""
                    : question.typelevelname;
                paperquestion.subThemesName = string.IsNullOrEmpty(question.typelevellabelname)
                    ? ""
                    : question.typelevellabelname;
                // The sub-theme name falls back from typelevellabelname to typeLevelLabelName, and
                // becomes "" when both are empty.
                if (string.IsNullOrEmpty(paperquestion.subThemesName))
                {
                    paperquestion.subThemesName = string.IsNullOrEmpty(question.typeLevelLabelName)
                        ? ""
                        : question.typeLevelLabelName;
                }
                // Any value other than "1", including null, maps to "0"; the same applies to
                // isEssential below.
                paperquestion.analysisType = question.isautomark == "1" ? "1" : "0";
                paperquestion.isEssential = question.isEssential == "1" ? "1" : "0";
                // knowledgeList is assigned only when the question has knowledge points, and each
                // entry keeps only its knowledgeId.
                if (question.knowledgelist != null && question.knowledgelist.Any())
                {
                    paperquestion.knowledgeList = new List<Knowledge>();
                    foreach (Knowledgelist knowledge in question.knowledgelist)
                    {
                        var knowledgetemp = new Knowledge {knowledgeId = knowledge.knowledgeId};
                        paperquestion.knowledgeList.Add(knowledgetemp);
                    }
                }
                paperquestion.childQuestList = ChildPaperSubQuestionConvert(question);
                partscore += question.defaultscore;
                chapter.paperQuestionList.Add(paperquestion);
                questionorder++;
            }
            // The invariant culture keeps "." as the decimal separator whatever the user's locale.
            chapter.partScore = partscore.ToString(CultureInfo.InvariantCulture);
        }

        //子题转换
        private static List<PaperSubQuestion> ChildPaperSubQuestionConvert(Question qs)
        {
            // Maps each child question to a PaperSubQuestion with its id, its default score and a
            // 1-based sequence, and leaves its knowledge list empty. A question without children
            // gives an empty list, not null.
            var questionchilds = new List<PaperSubQuestion>();
            if (qs.childquestionlist == null || qs.childquestionlist.Count < 1)
            {
                return questionchilds;
            }
            int childquestionorder = 1;
            foreach (Childquestionlist childquestion in qs.childquestionlist)
            {
                var subQuestion = new PaperSubQuestion
                {
                    questionId = childquestion.childid,
                    questionScore = childquestion.defaultscore.ToString(CultureInfo.InvariantCulture),
                    questionSequence = childquestionorder.ToString(CultureInfo.InvariantCulture),
                    knowledgeList = new List<Knowledge>()
                };
                questionchilds.Add(subQuestion);
                childquestionorder++;
            }
            return questionchilds;
        }

        public static bool IsPaperEdit(PaperList oldPaperInfo, PaperList newPaper)
        {
            // Reports a change in any of these cases: the titles differ; the level counts differ,
            // checked only when both level lists exist; the question counts differ; or a position
            // holds a different question id or a question flagged IsModify in the new paper.
            // oldPaperInfo.title must be non-null.
            if (!oldPaperInfo.title.Equals(newPaper.title))
            {
                return true;
            }
            if ((oldPaperInfo.paperLevelList != null) && (newPaper.paperLevelList != null) && (oldPaperInfo.paperLevelList.Count != newPaper.paperLevelList.Count))
            {
                return true;
            }
            if ((oldPaperInfo.AllQuestionList != null) && (newPaper.AllQuestionList != null))
            {
                if (oldPaperInfo.AllQuestionList.Count != newPaper.AllQuestionList.Count)
                {
                    return true;
                }
                // Questions are compared position by position, so swapping two questions returns
                // true.
                for (int i = 0; i < oldPaperInfo.AllQuestionList.Count; i++)
                {
                    if ((oldPaperInfo.AllQuestionList[i].questionid != newPaper.AllQuestionList[i].questionid)||(newPaper.AllQuestionList[i].IsModify))
                    {
                        return true;
                    }
                }
            }
            // When either question list is null, questions are not compared, and only the title
            // and level count decide.
            return false;
        }
    }
}
