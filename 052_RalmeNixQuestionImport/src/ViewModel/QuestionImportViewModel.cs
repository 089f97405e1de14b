/*
 * Turns the questions parsed from a Word file into an editable paper. StartEdit builds a
 * PaperModel with one level and one default chapter, then fills in defaults for each question and
 * its children, folds the children into childquestionlist, validates each question and numbers it
 * before adding it to LevelQuestions. Defaults come from the logged-in user and current courseware
 * in ContextService.AddInDataCtx and from QuestionChapter; type level names come from a cached
 * dictionary, and labels from a JSON service request. The static FileName and IsImporting are
 * shared with the views that start and watch the import.
 */
using AddinService;
using AddinService.Enum.Question;
using static AddinService.Interface.CoreService;
using AddinService.Model.Paper;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Other.GetDictItemList;
using RalmeNix.JsonModel.Paper;
using RalmeNix.JsonModel.Question.QuestionManager;
using RalmeNix.JsonModel.Question.QuestionManager.GetTypeLevelLabelInfo;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.QuestionImport.Service;
using RalmeNix.QuestionImport.ViewModel.WordAnalyse;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RalmeNix.QuestionImport.ViewModel
{
    /// <summary>
    /// 导入试题Vm
    /// </summary>
    public class QuestionImportViewModel : ViewModelBase
    {
        /// <summary>
        /// 试题集合
        /// </summary>
        public List<Question> QuestionList { get; set; }

        /// <summary>
        /// 章节参数
        /// </summary>
        public QuestionChapterParam QuestionChapter { get; set; }

        /// <summary>
        /// 是否正在导入标识
        /// </summary>
        public static bool IsImporting { get; set; }

        /// <summary>
        /// 文件路径
        /// </summary>
        public static string FileName { get; set; }

        private PaperModel _paper;

        /// <summary>
        /// 试卷实体
        /// </summary>
        public PaperModel Paper
        {
            get { return _paper; }
            set
            {
                if (_paper != value)
                {
                    _paper = value;
                    this.RaisePropertyChanged("Paper");
                }
            }
        }

        /// <summary>
        /// Filled by GetTypeLevelName on first use and kept for the life of this view model, so the
        /// dictionary is read once per import.
        /// </summary>
        private List<DictInfo> _typeLevel;
        public List<DictInfo> TypeInfoList { get; set; }

        /// <summary>
        /// 试题解析
        /// </summary>
        public void StartEdit()
        {
            // Without questions no paper is built, and Paper keeps its previous value, which is
            // null for a new instance.
            if (QuestionList == null || QuestionList.Count < 1)
            {
                return;
            }
            //组装试卷实体
            AddPaper();
            // DisplayQuestions is only created empty here; every question goes into
            // LevelQuestions.
            Paper.DisplayQuestions = new ObservableCollection<Question>();
            Paper.LevelQuestions = new ObservableCollection<Question>();
            int i = 1;
            foreach (var question in QuestionList)
            {
                SetDefaultValue(question);
                // A parent's score becomes the sum of its children's scores after their defaults:
                // children scoring 0 and 3 become 2 and 3, so the parent gets 5, even though its
                // own SetDefaultValue had just set it to 2.
                if (question.TmpChildQuestions != null && question.TmpChildQuestions.Count > 0)
                {
                    question.defaultscore = 0;
                    foreach (var childQuestion in question.TmpChildQuestions)
                    {
                        SetDefaultValue(childQuestion);
                        // Conversion runs after SetDefaultValue, so it sees the defaults and the
                        // DocumentAnalyseManager clean-up applied to the child.
                        var childQuestion2 = Converts.QuestionConvert.ConvertQuestionToQuestionChild(childQuestion);
                        if (question.childquestionlist == null)
                        {
                            question.childquestionlist = new ObservableCollection<Childquestionlist>();
                        }
                        question.childquestionlist.Add(childQuestion2);
                        question.defaultscore += childQuestion.defaultscore;
                    }
                    // Emptying TmpChildQuestions after the move means a second StartEdit on the
                    // same list does not add the children again.
                    question.TmpChildQuestions.Clear();
                }
                // Validation messages are appended to ErrToolTip one per line and make the error
                // image visible; a question without messages keeps the image hidden.
                List<string> errMsg = PaperFactory.GetPaperService.QuestionDetailValidation(question);
                question.ErrImageVisibility = System.Windows.Visibility.Hidden;
                if (errMsg != null && errMsg.Count > 0)
                {
                    question.ErrImageVisibility = System.Windows.Visibility.Visible;
                    foreach (string s in errMsg)
                    {
                        question.ErrToolTip = question.ErrToolTip + s + "\r\n";
                    }
                }
                // LevelId "1" is the same string as the levelOrder of the only level AddPaper
                // creates.
                question.LevelId = "1";
                // Sequence numbers run 1, 2, 3 over top-level questions only; children take no
                // number.
                question.questionsequence = i.ToString();
                i++;
                // This replaces the GUID that SetDefaultValue just gave the question, so a
                // top-level question ends with a fresh code while children keep the one from
                // SetDefaultValue.
                question.questioncode = Guid.NewGuid().ToString();
                Paper.LevelQuestions.Add(question);
            }
        }

        /// <summary>
        /// 组装试卷实体
        /// </summary>
        private void AddPaper()
        {
            Paper = new PaperModel();
            // Title is the file name without extension, then the day as yyyyMMdd, then the seconds
            // of the current minute; for example, Unit1.docx read 12 seconds into a minute gives
            // Unit1_, the eight-digit day and _12.
            Paper.title = FileUtils.GetFileNameNoneExt(FileName) + "_" + DateTime.Now.ToString("yyyyMMdd") + "_" + DateTime.Now.ToString("ss");
            var context = ContextService.AddInDataCtx;
            // Section and subject are filled only when the user has exactly one section; with none
            // or several, they stay unset.
            if (context != null && context.CurrentLoginUser != null && context.CurrentLoginUser.UserInfo != null && context.CurrentLoginUser.UserInfo.sectionList != null && context.CurrentLoginUser.UserInfo.sectionList.Count == 1)
            {
                Paper.paragraphId = context.CurrentLoginUser.UserInfo.sectionList[0].sectionId;
                Paper.subjectId = context.CurrentLoginUser.UserInfo.subjecteId;
            }
            if (context != null && context.CurrentCourseware != null)
            {
                Paper.grade = context.CurrentCourseware.gradeId;
                Paper.term = context.CurrentCourseware.semesterId;
                Paper.courseHourId = context.CurrentCourseware.courseHourId;
                Paper.coursewareId = context.CurrentCourseware.preparelogId;
            }
            if (context != null && context.CurrentLoginUser != null && context.CurrentLoginUser.UserInfo != null)
            {
                Paper.createUser = context.CurrentLoginUser.UserInfo.userAccount;
            }
            Paper.share = "9";
            Paper.type = "1";
            Paper.source = "5";            
            if (context != null && context.CurrentLoginUser != null && context.CurrentLoginUser.UserInfo != null)
            {
                Paper.createUser = context.CurrentLoginUser.UserInfo.userAccount;
            }
            // The paper gets a single level holding a single default chapter, both named from the
            // global language resources.
            var level = new PaperLevel();
            level.levelName = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Elementary;
            level.levelOrder = "1";
            level.IsEdit = false;
            level.IsSelectLeveled = true;
            level.IsLoadAdd = true;
            Paper.paperLevelList = new ObservableCollection<PaperLevel>();
            Paper.paperLevelList.Add(level);

            level.paperChapterList = new List<PaperChapter>(1);
            var chapter = new PaperChapter();
            chapter.partName = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_DefaultChapter;
            chapter.partNo = "1";
            level.paperChapterList.Add(chapter);
        }

        /// <summary>
        /// 设置试题默认值
        /// </summary>
        /// <param name="qs"></param>
        private void SetDefaultValue(Question qs)
        {
            var context = ContextService.AddInDataCtx;

            // Judge, objective, multiple-choice and completion type levels are marked for
            // automatic marking with "1"; every other type level gets "0".
            if (qs.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.JudgeQuestion) ||
                qs.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.QuestionType_ObjectiveQuestion) ||
                qs.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.MultipleQuestion) ||
                qs.typelevel == EnumUtils.EnumToString(QuestionLevelEnum.QuestionCompletion))//如果是单选或者多选或者判断，判定自动批改
            {
                qs.isautomark = "1";
            }
            else
            {
                qs.isautomark = "0";
            }
            // Only an empty degree and a zero score are replaced, so values read from the document
            // are kept.
            if (string.IsNullOrEmpty(qs.degree))
            {
                qs.degree = "5";
            }
            // With a chapter set, the question's teaching material list is replaced by one entry
            // holding the chapter's BookId and CatalogId; without a chapter, the parsed list
            // stays.
            if (QuestionChapter != null)
            {
                qs.teachingmateriallist = new List<TeachingMaterialInfo>()
                {
                    new TeachingMaterialInfo()
                    {
                     chapterlist = new List<ChapterInfo>()
                     {
                         new ChapterInfo()
                         {
                             chapterid = QuestionChapter.CatalogId
                         }
                     },
                     teachingmaterialid = QuestionChapter.BookId
                    }
                };
            }
            qs.sharerange = "2";//默认为校内分享
            qs.status = "1";//默认为已启用
            if (qs.defaultscore == 0)
            {
                qs.defaultscore = 2;
            }
            qs.rowlable = "1";
            qs.creator = context.CurrentLoginUser.UserInfo.userAccount;

            if (context != null && context.CurrentLoginUser != null && context.CurrentLoginUser.UserInfo != null && context.CurrentLoginUser.UserInfo.sectionList != null && context.CurrentLoginUser.UserInfo.sectionList.Count == 1)
            {
                qs.paragraphid = context.CurrentLoginUser.UserInfo.sectionList[0].sectionId;
                qs.subjectid = context.CurrentLoginUser.UserInfo.subjecteId;
            }
            if (context != null && context.CurrentCourseware != null)
            {
                qs.grade = context.CurrentCourseware.gradeId;
                qs.term = context.CurrentCourseware.semesterId;
            }
            // Both names start as the type level name; the label name is overwritten only when the
            // lookup returns exactly one label.
            qs.typelevelname = GetTypeLevelName(qs.typelevel);
            qs.typelevellabelname = GetTypeLevelName(qs.typelevel);
            // The label request needs both ids, which are set above only for a single-section user
            // unless the parsed question already carried them.
            if (!string.IsNullOrEmpty(qs.paragraphid) && !string.IsNullOrEmpty(qs.subjectid))
            {
                var typeLevelInfo = GetTypeLevelLabel(qs.subjectid, qs.paragraphid, qs.typelevel);
                if (typeLevelInfo != null && typeLevelInfo.TypeLevelLabelList != null && typeLevelInfo.TypeLevelLabelList.Count == 1)
                {
                    qs.typelevellabelid = typeLevelInfo.TypeLevelLabelList[0].TypeLevelLabelId;
                    qs.typelevellabelname = typeLevelInfo.TypeLevelLabelList[0].TypeLevelLabelName;
                }
            }
            //试题清理
            DocumentAnalyseManager.TrimEndBr(qs);
            DocumentAnalyseManager.ReplaceQuestionImage(qs);
            DocumentAnalyseManager.ReplaceQuestionSpace(qs);
            DocumentAnalyseManager.ReplaceQuestionFormula(qs);
            DocumentAnalyseManager.CompleteQuestionAnswer(qs);
            DocumentAnalyseManager.ReplaceQuestionSpecialSymbol(qs);
            qs.wrongNum = "0";
            qs.correctRate = "";
            // Missing item and answer lists become empty arrays, so code reading them can iterate
            // without null checks.
            if (qs.itemlist == null)
            {
                qs.itemlist = new Itemlist[0];
            }
            if (qs.answerlist == null)
            {
                qs.answerlist = new Answerlist[0];
            }
            qs.questioncode = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Returns the display name of a type level id from the QUESTION_TYPE_LEVEL dictionary
        /// entries; an id with no entry makes First throw, and that exception reaches the catch in
        /// Loading's Complete through StartEdit.
        /// </summary>
        private string GetTypeLevelName(string id)
        {
            if (_typeLevel == null)
            {
                _typeLevel = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(o => o.dictTypeId == "QUESTION_TYPE_LEVEL").ToList();
            }
            return _typeLevel.First(o => o.dictValue == id).dictName;
        }

        /// <summary>
        /// Asks the JSON data service for the type level labels of a subject and section. Returns
        /// null when the request fails or the response has no type levels; otherwise returns the
        /// entry whose TypeLevelId matches, or null if none does.
        /// </summary>
        public TypeLevelInfo GetTypeLevelLabel(string subject, string paragraphId, string typeLevel)
        {
            GetTypeLevelLabelInfoReq req = new GetTypeLevelLabelInfoReq()
            {
                SubjectSectionInfo = new SubjectSectionInfo()
                {
                    paragraphId = paragraphId,
                    subjectId = subject
                }
            };
            GetTypeLevelLabelInfoResp resp = null;
            if (
                !BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTypeLevelLabelInfoReq, GetTypeLevelLabelInfoResp>().GetJsonData(req, out resp, true))
            {
                return null;
            }
            // The response lists every type level of the subject; the entry of the asked one is used.
            if (resp.TypeInfoList != null && resp.TypeInfoList.Count > 0)
            {
                return resp.TypeInfoList.FirstOrDefault(o => o.TypeLevelId == typeLevel);
            }
            return null;
        }
    }
}
