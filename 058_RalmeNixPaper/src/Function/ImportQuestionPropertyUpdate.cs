/*
 * Completes imported questions that have no questionid yet, leaving questions with an id
 * untouched. UpdateQuestionProperty copies the chosen share range, stage, subject, grade and term
 * onto them and builds knowledge-point and textbook-chapter lists from the selected property
 * entries. UpdateQuestionTypeLevel requests the type labels for a stage and subject from a JSON
 * service, then ChangeQuestionTypeLevel gives each question, and through
 * UpdateChildQuestionTypeLevel each child question, the first label of its type. The same
 * labelling is applied to the import list and to the paper's LevelQuestions and DisplayQuestions.
 * GetTeachingMaterialInfo and GetKnowledgeList fetch a book's catalog by bookId and turn one
 * catalog entry into a textbook or knowledge-point list, returning null whenever the data is
 * missing.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.PropertyControl;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.Book.GetBookAllPage;
using RalmeNix.JsonModel.Paper;
using RalmeNix.JsonModel.Question;
using RalmeNix.JsonModel.Question.QuestionManager.GetTypeLevelLabelInfo;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Enums;
using RalmeNix.GlobalLanguage;


namespace RalmeNix.Paper.Function
{
    public class ImportQuestionPropertyUpdate
    {
        #region 题属性更新

        /// <summary>
        /// 题属性更新
        /// </summary>
        /// <param name="rangeId">分享范围</param>
        /// <param name="paragraphId">学段</param>
        /// <param name="subjectId">学科</param>
        /// <param name="gradeId">年级</param>
        /// <param name="knowledgeList">知识点列表</param>
        /// <param name="tempQuestionList">分解好的试题队列</param>
        /// <param name="chapterList">教材章节列表</param>
        /// <param name="termId">学期</param>
        public static void UpdateQuestionProperty(string rangeId, string paragraphId, string subjectId, string gradeId, string termId, 
            List<PropertyInfoModel> knowledgeList,
            List<GetQuestionDetailResp.Question> tempQuestionList, List<PropertyInfoModel> chapterList)
        {
            // With no questions there is nothing to update.
            if (tempQuestionList == null || tempQuestionList.Count <= 0)
            {
                return;
            }

            foreach (var question in tempQuestionList)
            {
                // Only questions without a questionid are changed; questions that already carry an
                // id keep all their properties.
                if (string.IsNullOrEmpty(question.questionid))
                {
                    question.sharerange = rangeId;
                    question.paragraphid = paragraphId;
                    question.subjectid = subjectId;
                    question.grade = gradeId;
                    question.term = termId;

                    //知识点更新
                    if (knowledgeList != null && knowledgeList.Count > 0)
                    {
                        // The knowledge list replaces any existing one wholesale; when no
                        // knowledge points are selected, the question keeps whatever list it had.
                        var knowledgeLists = new List<Knowledgelist>();
                        foreach (var knowledge in knowledgeList)
                        {
                            var knowledgeL = new Knowledgelist
                            {
                                knowledgeId = knowledge.DictId,
                                knowledgeName = knowledge.DictName
                            };
                            knowledgeLists.Add(knowledgeL);
                        }

                        question.knowledgelist = knowledgeLists.ToObservableCollection();
                    }

                    //教材版本更新
                    if (chapterList.Count > 0)
                    {
                        // Chapters are grouped by BookId into one teaching-material entry per
                        // book; chapters A and B of book 1 plus C of book 2 give two entries, book
                        // 1 holding A and B.
                        var teacherMaterialList = new List<GetQuestionDetailResp.TeachingMaterialInfo>();
                        foreach (var teacherMaterialId in from p in chapterList
                                                          group p by p.BookId
                                                              into a
                                                              select a.Key)
                        {
                            var teacherMaterialInfo = new GetQuestionDetailResp.TeachingMaterialInfo();
                            teacherMaterialInfo.teachingmaterialid = teacherMaterialId;
                            var chapterInfos = new List<GetQuestionDetailResp.ChapterInfo>();
                            // The list is attached before it is filled; chapters added to
                            // chapterInfos below appear in teacherMaterialInfo.chapterlist because
                            // both refer to the same list.
                            teacherMaterialInfo.chapterlist = chapterInfos;
                            foreach (var teacherChapterInfo in from teacherChapterInfo in chapterList where teacherChapterInfo.BookId == teacherMaterialInfo.teachingmaterialid select teacherChapterInfo)
                            {
                                // The book name is rewritten for every chapter of the group, so
                                // the name on the last matching chapter is the one kept.
                                teacherMaterialInfo.teachingmaterialname = teacherChapterInfo.BookName;
                                var chapterInfo = new GetQuestionDetailResp.ChapterInfo
                                {
                                    chaptername = teacherChapterInfo.ChapterName, 
                                    chapterid = teacherChapterInfo.DictId
                                };
                                chapterInfos.Add(chapterInfo);
                            }
                            teacherMaterialList.Add(teacherMaterialInfo);
                        }
                        // The whole textbook list is replaced; it is left as it was only when no
                        // chapters are selected.
                        question.teachingmateriallist = teacherMaterialList;
                    }
                }
            }
        }

        #endregion

        #region 题型更新

        /// <summary>
        ///  更新筛选题型
        /// </summary>
        /// <param name="paragraphId">学段</param>
        /// <param name="subjectId">学科</param>
        /// <param name="tempQuestionList">QuestionList</param>
        /// <param name="paper">试卷</param>
        public static bool UpdateQuestionTypeLevel(string paragraphId, string subjectId, List<GetQuestionDetailResp.Question> tempQuestionList, PaperModel paper)
        {
            if (tempQuestionList == null || tempQuestionList.Count <= 0)
            {
                return false;
            }

            // Type labels depend on stage and subject, so the request carries both.
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTypeLevelLabelInfoReq, GetTypeLevelLabelInfoResp>();

            var req = new GetTypeLevelLabelInfoReq
                {
                    SubjectSectionInfo = new SubjectSectionInfo
                        {
                            paragraphId = paragraphId,
                            subjectId = subjectId
                        }
                };

            GetTypeLevelLabelInfoResp rootObject;
            // On a failed call the server's result message is shown and no question is changed.
            if (!service.GetJsonData(req, out rootObject, true))
            {
                MsgBoxService.ShowMsg(rootObject.serverResult.resultMessage, MsgButton.OK);
                return false;
            }

            // A successful call with an empty type list also returns false and leaves all
            // questions unchanged.
            if (rootObject != null && rootObject.TypeInfoList != null && rootObject.TypeInfoList.Count > 0)
            {
                //导入后试卷所有题目的替换
                ChangeQuestionTypeLevel(rootObject, tempQuestionList);

                //当paper不为空时，处理题目分类中相同的题目
                if (paper != null && paper.LevelQuestions != null)
                {
                    // ToList builds a new list over the same question objects, so label changes
                    // made through it land on the paper's own questions.
                    ChangeQuestionTypeLevel(rootObject, paper.LevelQuestions.ToList());
                }

                //处理题目显示中相同的题目
                if (paper != null && paper.DisplayQuestions != null &&　paper.DisplayQuestions.Count > 0)
                {
                    ChangeQuestionTypeLevel(rootObject, paper.DisplayQuestions.ToList());
                }
                // True means the label list was applied, not that any question matched a type.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 更改问题
        /// </summary>
        /// <param name="rootObject">题型labellist</param>
        /// <param name="questionList">题目列表</param>
        public static void ChangeQuestionTypeLevel(GetTypeLevelLabelInfoResp rootObject, List<GetQuestionDetailResp.Question> questionList)
        {
            if (questionList == null || questionList.Count <= 0)
            {
                return;
            }

            // Questions are grouped by typelevel so that each distinct type is looked up in the
            // type list once.
            var listLevels = (from a in (from a in questionList
                                         select a)
                              group a by a.typelevel
                                  into level
                                  select level);

            foreach (var level in listLevels)
            {
                // If the type appears several times in the response, the first entry is used, and
                // its first label becomes the default.
                var list = (from o in rootObject.TypeInfoList
                            where (o.TypeLevelId == level.Key)
                            select o).ToList();
                //题型规则以题型labelList排序显示，默认选择第一个labelList
                if (list.Count > 0 && list[0].TypeLevelLabelList.Count > 0)
                {
                    // The whole list is walked again for each type, and only unsaved questions of
                    // that type are changed.
                    foreach (var tempQ in questionList)
                    {
                        //修改题型和题型标签
                        if (tempQ.typelevel == level.Key && string.IsNullOrEmpty(tempQ.questionid))
                        {
                            tempQ.typelevellabelid = list[0].TypeLevelLabelList[0].TypeLevelLabelId;
                            tempQ.typelevellabelname = list[0].TypeLevelLabelList[0].TypeLevelLabelName;

                            //处理子题
                            if (tempQ.childquestionlist != null && tempQ.childquestionlist.Count > 0)
                            {
                                foreach (var childquestion in tempQ.childquestionlist)
                                {
                                    // Child questions are resolved by their own typelevel, which
                                    // can differ from the parent's, so they may get a different
                                    // label or an empty one.
                                    UpdateChildQuestionTypeLevel(rootObject.TypeInfoList, childquestion);
                                }
                            }
                        }
                    }
                }
                else
                {
                    //找出规则表中不包含的题型，当题型不存在时，题型id或者题型标签文本赋值为空
                    foreach (var tempQ in questionList)
                    {
                        //修改题型和题型标签
                        if (tempQ.typelevel == level.Key && string.IsNullOrEmpty(tempQ.questionid))
                        {
                            // A type missing from the response, or one without labels, has its
                            // label id and name cleared to empty strings.
                            tempQ.typelevellabelid = "";
                            tempQ.typelevellabelname = "";

                            //处理子题
                            if (tempQ.childquestionlist != null && tempQ.childquestionlist.Count > 0)
                            {
                                foreach (var childquestion in tempQ.childquestionlist)
                                {
                                    UpdateChildQuestionTypeLevel(rootObject.TypeInfoList, childquestion);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 更新题型
        /// </summary>
        public static void UpdateChildQuestionTypeLevel(List<TypeLevelInfo> typeinfolist, GetQuestionDetailResp.Childquestionlist child)
        {
            // Every entry is scanned without stopping, so if several entries share the child's
            // type, the last one decides; a child whose type has no entry keeps its current label.
            foreach (var info in typeinfolist)
            {
                if (info.TypeLevelId == child.typelevel)
                {
                    if (info.TypeLevelLabelList == null || info.TypeLevelLabelList.Count <= 0)
                    {
                        child.typelevellabelid = "";
                        child.typelevellabelname = "";
                    }
                    else
                    {
                        child.typelevellabelid = info.TypeLevelLabelList[0].TypeLevelLabelId;
                        child.typelevellabelname = info.TypeLevelLabelList[0].TypeLevelLabelName;
                    }
                }
            }
        }

        #endregion

        #region 教材版本和知识点

        /// <summary>
        /// 获取教材版本接口
        /// </summary>
        private static GetBookAllPageResp GetBookAllPageFunction(string bookId)
        {
            // Returns null when the service call fails, which callers treat the same as a book
            // without catalog data.
            var servers = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetBookAllPageReq, GetBookAllPageResp>();
            GetBookAllPageResp res;
            var request = new GetBookAllPageReq
                {
                    bookId = bookId
                };
            string resJson;
            // The raw response text in resJson is not used; only the parsed response is returned.
            if (servers.GetJsonData(request, out res, out resJson, true))
            {
                return res;
            }
            return null;
        }

        /// <summary>
        /// 获取教材版本对象
        /// </summary>
        public static List<GetQuestionDetailResp.TeachingMaterialInfo> GetTeachingMaterialInfo(string bookId, string catalogId)
        {
            var newTeachingMaterialList = new List<GetQuestionDetailResp.TeachingMaterialInfo>();
            var resp = GetBookAllPageFunction(bookId);
            // Missing book data gives null rather than an empty list, so callers must check for
            // null.
            if (resp == null || resp.bookCatalog == null || resp.bookCatalog.catalogList == null ||
                resp.bookCatalog.catalogList.Count <= 0)
            {
                return null;
            }

            // Only the first catalog entry with the requested catalogId is used.
            var catalogs =
                (from o in resp.bookCatalog.catalogList
                    where o.catalogId == catalogId
                    select o).ToList();

            if (!catalogs.Any())
            {
                return null;
            }

            // The result always holds exactly one teaching material with exactly one chapter,
            // built from the book's id and name and the matched catalog entry.
            var info = new GetQuestionDetailResp.TeachingMaterialInfo();
            info.teachingmaterialname = resp.bookCatalog.bookName;
            info.teachingmaterialid = resp.bookCatalog.bookId;
            info.chapterlist = new List<GetQuestionDetailResp.ChapterInfo>();
            var chapter = new GetQuestionDetailResp.ChapterInfo();
            chapter.chaptername = catalogs[0].catalogName;
            chapter.chapterid = catalogs[0].catalogId;
            info.chapterlist.Add(chapter);
            
            newTeachingMaterialList.Add(info);
            return newTeachingMaterialList;
        }

        /// <summary>
        /// 获取知识点对象
        /// </summary>
        public static ObservableCollection<Knowledgelist> GetKnowledgeList(string bookId, string catalogId)
        {
            // This collection is returned only when knowledge points exist; every earlier exit
            // returns null.
            var knowledgeList = new ObservableCollection<Knowledgelist>();
            var resp = GetBookAllPageFunction(bookId);
            if (resp == null || resp.bookCatalog == null || resp.bookCatalog.catalogList == null ||
                resp.bookCatalog.catalogList.Count <= 0)
            {
                return null;
            }

            var catalogs =
                (from o in resp.bookCatalog.catalogList
                 where o.catalogId == catalogId
                 select o).ToList();

            if (!catalogs.Any())
            {
                return null;
            }

            //知识点的加载
            if (catalogs[0].knowledgeInfoList == null || catalogs[0].knowledgeInfoList.Count <= 0)
            {
                return null;
            }

            // Each knowledge point of the matched catalog entry is copied by id and name, keeping
            // the catalog's order.
            foreach (var knowledge in catalogs[0].knowledgeInfoList)
            {
                var info = new Knowledgelist { knowledgeName = knowledge.knowledgeName, knowledgeId = knowledge.knowledgeId };
                knowledgeList.Add(info);
            }
            return knowledgeList;
        }
        #endregion
    }
}
