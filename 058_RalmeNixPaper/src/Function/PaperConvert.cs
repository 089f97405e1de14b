/*
 * Turns an edited paper view into the request objects sent to save a new paper (GetSavePaper) or
 * an existing one (GetSaveModifyPaper). Both methods copy the paper's header fields and fill empty
 * optional texts with defaults. Each level gets a single default chapter holding that level's
 * questions, picked from view.LevelQuestions by LevelId, and GetSaveSubQuestion converts each
 * question's children. Along the way they sum the level and paper scores, derive the pass and
 * excellent marks, and renumber the levels. The PaperLevel objects of the view are changed in
 * place and reused in the request.
 */
using RalmeNix.CommonUIControl.PropertyControl;
using RalmeNix.JsonModel.Paper;
using RalmeNix.JsonModel.Paper.AddMyPaper;
using RalmeNix.JsonModel.Paper.ModifyPaper;
using RalmeNix.Paper.Service;
using System.Collections.ObjectModel;
using Question = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question;
using Childquestionlist = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Childquestionlist;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace RalmeNix.Paper.Function
{
    /// <summary>
    /// 试卷对象转换
    /// </summary>
    public class PaperConvert
    {
        /// <summary>
        /// 获取保存试卷的对象
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static AddMyPapeReq GetSavePaper(PaperModel view, ObservableCollection<PropertyInfoModel> propertyInfoList, bool isGameExercise)
        {
            // The level objects are not copied. The responseRate, paperChapterList and levelOrder
            // of each PaperLevel in view.paperLevelList are overwritten, and the same objects are
            // placed in the request, so the view changes too.
            AddMyPapeReq paper = new AddMyPapeReq();
            AddinService.Interface.Context.IContext context = ContextService.AddInDataCtx;
            // bookId and catalogId come from the currently open courseware and stay unset when
            // there is none.
            if (context != null && context.CurrentCourseware != null)
            {
                paper.bookId = context.CurrentCourseware.bookId;
                paper.catalogId = context.CurrentCourseware.catalogId;
            }
            paper.paper = new PaperModel();
            paper.paper.share = view.share;
            paper.paper.paragraphId = view.paragraphId;
            paper.paper.subjectId = view.subjectId;
            paper.paper.grade = view.grade;
            paper.paper.term = view.term;
            paper.paper.courseHourId = view.courseHourId;
            paper.paper.coursewareId = view.coursewareId;
            paper.paper.status = "1";
            paper.paper.detail = string.IsNullOrEmpty(view.detail) ? "" : view.detail;
            paper.paper.keyword = string.IsNullOrEmpty(view.keyword) ? "" : view.keyword;
            paper.paper.avgDegree = string.IsNullOrEmpty(view.avgDegree) ? "" : view.avgDegree;
            paper.paper.paperId = view.paperId;
            paper.paper.paperCode = view.paperCode;
            paper.paper.title = view.title;
            // status is always "1". type is "2" for a normal paper and "5" for a game exercise.
            paper.paper.type = "2";
            if (isGameExercise)
                paper.paper.type = "5";
            // An empty useTime is sent as "-1". Other empty optional texts are sent as empty
            // strings rather than null.
            paper.paper.useTime = string.IsNullOrEmpty(view.useTime) ? "-1" : view.useTime;
            paper.paper.version = string.IsNullOrEmpty(view.version) ? "" : view.version;
            paper.paper.editionTypeId = string.IsNullOrEmpty(view.editionTypeId) ? "" : view.editionTypeId;
            paper.paper.createUser = view.createUser;
            paper.paper.pmodel = "1";
            // pmodel is "2" only when there are two or more levels. A single level or an empty
            // list gives "1".
            if (view.paperLevelList.Count > 1)
                paper.paper.pmodel = "2";

            paper.paper.paperLevelList = new ObservableCollection<PaperLevel>();
            // Totals accumulate as double, so fractional scores such as 2.5 are kept until the
            // pass marks are truncated.
            double paperTotalScore = 0;
            int i = 1;
            //处理试题等级列表
            foreach (PaperLevel paperLevel in view.paperLevelList)
            {
                //默认试题等级做题率100%
                paperLevel.responseRate = "100";
                // Any chapters the level already had are replaced by one default chapter that
                // receives all of its questions.
                paperLevel.paperChapterList = new List<PaperChapter>();
                //默认一个chapter,编辑试卷暂时不用操作章
                PaperChapter paperChapter = new PaperChapter();
                paperChapter.partNo = "1";
                paperChapter.partName = RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_DefaultChapter;
                paperChapter.paperQuestionList = new List<PaperQuestion>();
                paperLevel.paperChapterList.Add(paperChapter);
                //获取当前试题等级的题目
                List<Question> levelQuestionList = view.LevelQuestions.Where(o => o.LevelId == paperLevel.levelOrder).ToList();
                double levelTotalScore = 0;
                int j = 1;
                foreach (Question question in levelQuestionList)
                {
                    PaperQuestion paperQuestion = new PaperQuestion();
                    paperQuestion.questionId = question.questionid;
                    // ToString without a culture formats the score with the current culture's
                    // number format.
                    paperQuestion.questionScore = question.defaultscore.ToString();
                    // questionSequence counts from 1 within each level.
                    paperQuestion.questionSequence = j.ToString();
                    paperQuestion.typeLevel = question.typelevel;
                    paperQuestion.typeLevelName = string.IsNullOrEmpty(question.typelevelname) ? "" : question.typelevelname;
                    paperQuestion.subThemesName = string.IsNullOrEmpty(question.typelevellabelname) ? "" : question.typelevellabelname; //主题字符串
                    paperQuestion.analysisType = "0";
                    // Only the exact text "1" marks a question as auto-marked or essential. Any
                    // other value, including null, gives "0".
                    if (question.isautomark == "1")
                        paperQuestion.analysisType = "1";
                    paperQuestion.isEssential = "0";
                    if (question.isEssential == "1")
                        paperQuestion.isEssential = "1";
                    paperQuestion.childQuestList = GetSaveSubQuestion(question);
                    paperChapter.paperQuestionList.Add(paperQuestion);
                    levelTotalScore += question.defaultscore;
                    j++;
                }
                paperTotalScore += levelTotalScore;
                // partScore is the sum of the level's question defaultscore values. For example, 5
                // + 5 + 10 gives "20".
                paperChapter.partScore = levelTotalScore.ToString();
                // Levels are renumbered 1, 2, 3 in list order. For example, levels with levelOrder
                // "2" and "5" become "1" and "2", while the questions' LevelId values are left
                // unchanged.
                paperLevel.levelOrder = i.ToString();
                i++;
                paper.paper.paperLevelList.Add(paperLevel);
            }
            paper.paper.totalScore = paperTotalScore.ToString();
            // Pass and excellent marks are truncated toward zero. A total of 85 gives 51 (85 ×
            // 0.6) and 76 (76.5 cut down).
            paper.paper.passScore = ((int)(paperTotalScore * 0.6)).ToString();
            paper.paper.excellentScore = ((int)(paperTotalScore * 0.9)).ToString();
            return paper;
        }

        /// <summary>
        /// 获取保存试卷的对象
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static ModifyMyPaperReq GetSaveModifyPaper(PaperModel view, ObservableCollection<PropertyInfoModel> propertyInfoList, bool isGameExercise)
        {
            // Follows the same mapping as GetSavePaper, but with type "1", invariant-culture
            // number strings, the game fields, and the total written back to the view.
            ModifyMyPaperReq paper = new ModifyMyPaperReq();
            AddinService.Interface.Context.IContext context = ContextService.AddInDataCtx;
            if (context != null && context.CurrentCourseware != null)
            {
                paper.bookId = context.CurrentCourseware.bookId;
                paper.catalogId = context.CurrentCourseware.catalogId;
            }
            paper.paper = new PaperModel();
            paper.paper.share = view.share;
            paper.paper.paragraphId = view.paragraphId;
            paper.paper.subjectId = view.subjectId;
            paper.paper.grade = view.grade;
            paper.paper.term = view.term;
            paper.paper.courseHourId = view.courseHourId;
            paper.paper.coursewareId = view.coursewareId;
            paper.paper.status = "1";
            paper.paper.detail = string.IsNullOrEmpty(view.detail) ? "" : view.detail;
            paper.paper.keyword = string.IsNullOrEmpty(view.keyword) ? "" : view.keyword;
            paper.paper.avgDegree = string.IsNullOrEmpty(view.avgDegree) ? "" : view.avgDegree;
            paper.paper.paperId = view.paperId;
            paper.paper.paperCode = view.paperCode;
            paper.paper.title = view.title;
            paper.paper.type = "1";
            if (isGameExercise)
            {
                paper.paper.type = "5";
                paper.gameId = view.gameId;
                paper.gameName = view.title;
                // A game exercise requires view.gameTemplate to be non-null, because its
                // templateId is read here.
                paper.gameTemplateId = view.gameTemplate.templateId;
            }            
            paper.paper.useTime = string.IsNullOrEmpty(view.useTime) ? "-1" : view.useTime;
            paper.paper.version = string.IsNullOrEmpty(view.version) ? "" : view.version;
            paper.paper.editionTypeId = string.IsNullOrEmpty(view.editionTypeId) ? "" : view.editionTypeId;
            paper.paper.createUser = view.createUser;
            paper.paper.pmodel = "1";
            if (view.paperLevelList.Count > 1)
                paper.paper.pmodel = "2";

            paper.paper.paperLevelList = new ObservableCollection<PaperLevel>();
            double paperTotalScore = 0;
            int i = 1;
            //处理试题等级列表
            foreach (PaperLevel paperLevel in view.paperLevelList)
            {
                //默认试题等级做题率100%
                paperLevel.responseRate = "100";
                paperLevel.paperChapterList = new List<PaperChapter>();
                //默认一个chapter,编辑试卷暂时不用操作章
                PaperChapter paperChapter = new PaperChapter()
                {
                    partNo = "1",
                    partName = RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_DefaultChapter,
                    paperQuestionList = new List<PaperQuestion>()
                };
                paperLevel.paperChapterList.Add(paperChapter);
                //获取当前试题等级的题目
                List<Question> levelQuestionList = view.LevelQuestions.Where(o => o.LevelId == paperLevel.levelOrder).ToList();
                double levelTotalScore = 0;
                int j = 1;
                foreach (Question question in levelQuestionList)
                {
                    PaperQuestion paperQuestion = new PaperQuestion()
                    {
                        questionId = question.questionid,
                        questionScore = question.defaultscore.ToString(System.Globalization.CultureInfo.InvariantCulture),
                        questionSequence = j.ToString(System.Globalization.CultureInfo.InvariantCulture),
                        typeLevel = question.typelevel,
                        typeLevelName = string.IsNullOrEmpty(question.typelevelname) ? "" : question.typelevelname,
                        subThemesName = string.IsNullOrEmpty(question.typelevellabelname) ? "" : question.typelevellabelname,//主题字符串,
                        analysisType = question.isautomark == "1" ? "1" : "0", 
                        isEssential = question.isEssential == "1" ? "1" : "0", 
                        childQuestList = GetSaveSubQuestion(question)
                    };
                    paperChapter.paperQuestionList.Add(paperQuestion);
                    levelTotalScore += question.defaultscore;
                    j++;
                }
                paperTotalScore += levelTotalScore;
                paperChapter.partScore = levelTotalScore.ToString(System.Globalization.CultureInfo.InvariantCulture);
                paperLevel.levelOrder = i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                i++;
                paper.paper.paperLevelList.Add(paperLevel);
            }
            paper.paper.totalScore = paperTotalScore.ToString(System.Globalization.CultureInfo.InvariantCulture);
            // The computed total is also stored back on view.totalScore, so the view reflects the
            // saved total.
            view.totalScore = paper.paper.totalScore;
            paper.paper.passScore = ((int)(paperTotalScore * 0.6)).ToString(System.Globalization.CultureInfo.InvariantCulture);
            paper.paper.excellentScore = ((int)(paperTotalScore * 0.9)).ToString(System.Globalization.CultureInfo.InvariantCulture);
            return paper;
        }

        /// <summary>
        /// Maps a question's children to sub-questions numbered from 1, each with an empty
        /// knowledge list. It returns an empty list, never null, when there are no children.
        /// </summary>
        static List<PaperSubQuestion> GetSaveSubQuestion(Question qs)
        {
            List<PaperSubQuestion> paperSubList = new List<PaperSubQuestion>();
            if (qs.childquestionlist == null || qs.childquestionlist.Count < 1)
                return paperSubList;
            int i = 1;
            foreach (Childquestionlist childQuest in qs.childquestionlist)
            {
                PaperSubQuestion paperQuestion = new PaperSubQuestion()
                {
                    questionId = childQuest.childid,
                    questionScore = childQuest.defaultscore.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    questionSequence = i.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    knowledgeList = new List<Knowledge>()
                };
                paperSubList.Add(paperQuestion);
                i++;
            }
            return paperSubList;
        }



    }
}
