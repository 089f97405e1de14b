/*
 * Turns a student's paper result from the StudentPaperResult model into the PaperList display
 * model, with its levels, chapters and question view models. PaperStudentResultConvertPaperDetail
 * walks every level and question. It first rewrites each question's own answers in place through
 * the student-result unzip service, then hands the question to PublishAchievementConvertQuestion,
 * which calls ChildQuestionAchievementConvert for sub-questions. Because the conversion reads
 * myAnswerList, the rewriting has to come first. The incoming question objects are changed and
 * also placed directly into the output chapters, so the call alters the input paper.
 */
using System;
using System.Collections.Generic;
using AddinService.Enum.Question;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using QuestionResp = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using MelroRex.LaunchUtils;
using AddinService.Interface.BusinessCommon;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.BusinessCommon.ConstValue;
using System.Collections.ObjectModel;
using AddinService.Enum.Resource;
using RalmeNix.GlobalLanguage;
using System.Windows;
using System.Windows.Media;

namespace RalmeNix.Paper.Function
{
    /// <summary>
    /// Holds only static conversion methods and keeps no state between calls.
    /// </summary>
    public class StudentPaperResultConvertPaperDetail
    {
        /// <summary>
        /// Each level in the result becomes one level holding exactly one chapter. Every chapter of
        /// that level is merged into it, and the chapter metadata comes from the first chapter
        /// only. When isGetUpgradeExercise is true, questions show their degree and the first
        /// level is not pre-selected.
        /// </summary>
        public static PaperList PaperStudentResultConvertPaperDetail(RalmeNix.JsonModel.Paper.StudentPaperResult.Paper paper
            , string fontSize, HotType type, bool isGetUpgradeExercise)
        {
            // Copies the paper header fields one to one, except that paragraphName and paragraphId
            // land in sectionName and section. paperLevelList starts empty and is filled below.
            // paper.paperLevelList must not be null, or the foreach below throws.
            PaperList paperDetail = new PaperList()
            {
                title = paper.title,
                paperCode = paper.paperCode,
                paperId = paper.paperId,
                grade = paper.grade,
                gradeName = paper.gradeName,
                termName = paper.termName,
                term = paper.term,
                subjectId = paper.subjectId,
                subjectName = paper.subjectName,
                share = paper.share,
                shareName = paper.shareName,
                sectionName = paper.paragraphName,
                section = paper.paragraphId,
                status = paper.status,
                statusName = paper.statusName,
                avgDegree = paper.avgDegree,
                type = paper.type,
                typeName = paper.typeName,
                useTime = paper.useTime,
                passScore = paper.passScore,
                totalScore = paper.totalScore,
                excellentScore = paper.excellentScore,
                paperLevelList = new ObservableCollection<PaperLevel>()
                ,parentsignature=paper.parentsignature
            };

            // Levels are appended in input order, so the indexes 0 and 1 used further down are the
            // first and second levels received.
            foreach (RalmeNix.JsonModel.Paper.StudentPaperResult.PaperLevel paperLevel in paper.paperLevelList)
            {
                // Only the level's name, order, response rate and accuracy are carried over; its
                // chapter list receives the single merged chapter built next.
                PaperLevel level = new PaperLevel
                {
                    levelName = paperLevel.levelName,
                    levelOrder = paperLevel.levelOrder,
                    responseRate = paperLevel.responseRate,
                    accuracy = paperLevel.accuracy,
                    paperChapterList = new List<PaperChapterList>()
                };

                // The merged chapter keeps the raw question objects (paperQuestionList) and their
                // converted view models (QuestionList) side by side, in the same order.
                PaperChapterList chapter = new PaperChapterList();
                chapter.QuestionList = new ObservableCollection<QuestionResp.Question>();
                chapter.paperQuestionList = new List<PaperQuestionList>();
                // The sequence counter runs across all chapters of this level and restarts at 1
                // for each level: chapters with 3 and 2 questions are numbered 1 to 5.
                int n = 1;

                // A level with a null or empty chapter list still gets one chapter, with empty
                // question lists and no id, name, score or sequence set.
                if (paperLevel.paperChapterList != null && paperLevel.paperChapterList.Count > 0)
                {
                    chapter.chapterId = paperLevel.paperChapterList[0].chapterId;
                    chapter.chapterName = paperLevel.paperChapterList[0].partName;
                    chapter.chapterScore = paperLevel.paperChapterList[0].partScore;
                    chapter.chapterSequence = paperLevel.paperChapterList[0].partNo;
                    // The unzip service is fetched once per level and shared by every
                    // answer-rewriting call below.
                    IStudentPaperResultUnZipService studentPaperResultUnZipService = BusinessFactory.GetInstance().GetStudentPaperResultUnZipService();
                    foreach (RalmeNix.JsonModel.Paper.StudentPaperResult.PaperChapterList chapterList in paperLevel.paperChapterList)
                    {
                        // A chapter without a question list adds nothing and leaves the counter
                        // unchanged.
                        if (chapterList.paperQuestionList != null)
                        {
                            foreach (PaperQuestionList paperQuestion in chapterList.paperQuestionList)
                            {

                                //解析最终掌握答案
                                bool isCanNotUsedFillInTheBlanksType = paperQuestion.typeLevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.NotUsedFillInTheBlanksType);
                                // Counts only a SingQuestion whose isAutoMark is anything other
                                // than "1", including null; the auto-marked case is handled by the
                                // else branch below.
                                bool isSinglePickType = paperQuestion.typeLevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.SingQuestion) && paperQuestion.isAutoMark != "1";
                                bool isNeedAnalysis = isCanNotUsedFillInTheBlanksType || isSinglePickType;

                                // NotUsedFillInTheBlanksType questions and non-auto-marked single
                                // questions get their stored answer content parsed once, without
                                // the special-character step.
                                if (isNeedAnalysis)
                                {
                                    paperQuestion.myAnswerList = studentPaperResultUnZipService.AnalysisStudentResultContent(paperQuestion.myAnswerList, paperQuestion.typeLevel, paperQuestion.isAutoMark);
                                }
                                //2015-8-24修改填空题特殊符号转化逻辑并且修改代码
                                else if (paperQuestion.typeLevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.SingQuestion) && paperQuestion.isAutoMark == "1")
                                {
                                    // Auto-marked SingQuestion answers are parsed first, then
                                    // every non-empty content is passed through
                                    // ReplaceScienceWord, so the replacement runs on the list that
                                    // the parse returned.
                                    paperQuestion.myAnswerList = studentPaperResultUnZipService.AnalysisStudentResultContent(paperQuestion.myAnswerList, paperQuestion.typeLevel, paperQuestion.isAutoMark);
                                    if (paperQuestion.myAnswerList != null)
                                    {
                                        foreach (Answer ans in paperQuestion.myAnswerList)
                                        {
                                            // Null answers and answers with empty content are left
                                            // as they are.
                                            if (ans != null && !string.IsNullOrEmpty(ans.content))
                                            {
                                                // 单独处理特殊字符显示解析  2015-8-17修改
                                                //解析&区分化学方程式和填充题特殊字符，来还原特殊字符
                                                ans.content = studentPaperResultUnZipService.ReplaceScienceWord(ans.content);
                                            }
                                        }
                                    }
                                }


                                // Only group and cloze questions have their sub-questions
                                // rewritten; for other types, any childQuestionList is converted
                                // later unchanged.
                                if (paperQuestion.typeLevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.GroupQuestion) || paperQuestion.typeLevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.ClozeQuestion)) //组合题，文章阅读题
                                {
                                    if (paperQuestion.childQuestionList != null)
                                    {
                                        foreach (ChildQuestion childQuestion in paperQuestion.childQuestionList)
                                        {
                                            //  单沟通非填空题批改，带图处理情况
                                            //  为什么要前面的条件判断呢？因为子题目不是记录上传的，仅仅只传保存的结构化的结果，拼图的时候
                                            //  需要自己拆开，当子题是单沟通非填空题批改，带图的时候，才需要拆开类型
                                            bool isSubQuestionNeedAnalysis = (childQuestion.typeLevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.NotUsedFillInTheBlanksType)
                                                || childQuestion.typeLevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.SingQuestion) && childQuestion.isAutoMark != "1")
                                                && childQuestion.resultPicList != null && childQuestion.resultPicList.Count > 0;

                                            // Unlike the top-level check, a sub-question is parsed
                                            // only when it also has at least one result picture. A
                                            // non-auto-marked SingQuestion child with no pictures
                                            // keeps its answers untouched. A
                                            // NotUsedFillInTheBlanksType child without pictures is
                                            // handled by neither branch.
                                            if (isSubQuestionNeedAnalysis)
                                            {
                                                childQuestion.myAnswerList = studentPaperResultUnZipService.AnalysisStudentResultContent(childQuestion.myAnswerList, childQuestion.typeLevel, childQuestion.isAutoMark);
                                                // Ends this child's handling, so a child parsed here
                                                // never reaches ReplaceScienceWord.
                                                continue;
                                            }

                                            //2015-8-24修改填空题特殊符号转化逻辑并且修改代码
                                            else if (childQuestion.typeLevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.SingQuestion) && childQuestion.isAutoMark == "1")
                                            {
                                                // Auto-marked SingQuestion children are parsed and
                                                // have their symbols restored in the same way as the
                                                // parent question above, with no picture
                                                // requirement.
                                                childQuestion.myAnswerList = studentPaperResultUnZipService.AnalysisStudentResultContent(childQuestion.myAnswerList, childQuestion.typeLevel, childQuestion.isAutoMark);
                                                if (childQuestion.myAnswerList != null)
                                                {
                                                    foreach (Answer ans in childQuestion.myAnswerList)
                                                    {
                                                        if (ans != null && !string.IsNullOrEmpty(ans.content))
                                                        {
                                                            // 单独处理特殊字符显示解析  2015-8-17修改
                                                            //解析&区分化学方程式和填充题特殊字符，来还原特殊字符
                                                            ans.content = studentPaperResultUnZipService.ReplaceScienceWord(ans.content);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                //语音题处理
                                if (paperQuestion.typeLevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.EnTransChineseType) && paperQuestion.resultPicList != null && paperQuestion.resultPicList.Count > 0)
                                {
                                    // Applies only to EnTransChineseType questions that have a
                                    // result picture entry. The answer list is rebuilt to hold one
                                    // audio answer, so a null list is created first to allow the
                                    // Count and Clear calls.
                                    if (paperQuestion.myAnswerList == null)
                                    {
                                        paperQuestion.myAnswerList = new List<Answer>();
                                    }
                                    // accuracy stays empty unless the question already has answers
                                    // and its subject is one of the three listed ids. In that case
                                    // the first answer's content, or "0" when it is empty, is
                                    // placed into the localized GlobalLanguage_AccuracyFormat
                                    // text.
                                    string accuracy = string.Empty;
                                    if (paperQuestion.myAnswerList.Count > 0
                                        && StringUtils.OneOf(paperQuestion.subjectId, new string[] { "100000000003", "110000000003", "120000000003" }))
                                    {
                                        string result = string.IsNullOrEmpty(paperQuestion.myAnswerList[0].content) ? "0" : paperQuestion.myAnswerList[0].content;
                                        accuracy = string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_AccuracyFormat"), result);
                                    }
                                    // Every earlier answer is discarded, but only after the
                                    // accuracy value has been read from the first one.
                                    paperQuestion.myAnswerList.Clear();
                                    Answer ansnew = new Answer();
                                    //写了针对语音做的正则，语音的资源文件（fileID或者是相对路径）格式为  资源文件.pcm;8个数字
                                    if (!string.IsNullOrEmpty(paperQuestion.resultPicList[0].resultPicPath) && FileUtils.IsAudio(paperQuestion.resultPicList[0].resultPicPath))
                                    {
                                        // The answer gets content only when the first result
                                        // picture path is non-empty and recognized as audio.
                                        // Otherwise the single answer added below has no content
                                        // set here. The relative path or file id is resolved to a
                                        // server URI.
                                        string path = ServerUriService.GetServerUriByRelativePathOrFileId(paperQuestion.resultPicList[0].resultPicPath, null);
                                        string urlPath = SystemConstValue.CURRENT_PATH_RIGHT + "Themes/Images/Button/hotAudio.png";
                                        // The resolved URI goes into the img tag's code attribute,
                                        // with the local hotAudio.png icon as src and the accuracy
                                        // text appended after the tag.
                                        ansnew.content += "<img src=\"" + urlPath + "\" type=\"Audio\"  code=\"" + path + "\" />" + accuracy;
                                    }
                                    // The replacement answer always has sequence "0" and is the
                                    // only entry in myAnswerList.
                                    ansnew.sequenceno = "0";
                                    paperQuestion.myAnswerList.Add(ansnew);
                                }
                                // Sequence is written onto the input question object before
                                // conversion because PublishAchievementConvertQuestion copies it
                                // into questionsequence.
                                paperQuestion.Sequence = n.ToString();
                                // The same object, now holding its rewritten answers, is stored in
                                // the output chapter rather than a copy.
                                chapter.paperQuestionList.Add(paperQuestion);
                                // Conversion runs after all the answer rewriting above, so
                                // MyAnswer and the child answers in the view model reflect the
                                // parsed, symbol-restored content.
                                QuestionResp.Question _question = PublishAchievementConvertQuestion(paperQuestion, type);
                                // Degree is shown only when converting for an upgrade exercise.
                                _question.IsShowDegree = isGetUpgradeExercise ? true : false;
                                chapter.QuestionList.Add(_question);
                                n++;
                            }
                        }
                    }
                }

                // Each level ends up with exactly one chapter, even when no questions were found.
                level.paperChapterList.Add(chapter);
                paperDetail.paperLevelList.Add(level);
            }

            //是一键讲时候的处理逻辑
            paperDetail.DisplayQuestions.Clear();
            // For one-key explain, DisplayQuestions is filled with the converted questions of the
            // first level only. This needs at least one level; the chapter index is always valid
            // because every level got one chapter above. For other types DisplayQuestions stays
            // empty after the Clear.
            if (HotType.OneKeyExplain == type)
                foreach (QuestionResp.Question question in paperDetail.paperLevelList[0].paperChapterList[0].QuestionList)
                {
                    paperDetail.DisplayQuestions.Add(question);
                }
            // Every level first gets the #EDEDED gray layer background; the first level may be
            // switched to white below.
            foreach (PaperLevel aa in paperDetail.paperLevelList)
            {
                // ConvertFromString returns an object, which is cast to Color only after the null
                // check.
                object background = System.Windows.Media.ColorConverter.ConvertFromString("#EDEDED");
                if (background != null)
                {
                    aa.LayerBackground = new SolidColorBrush((Color)background);
                }
            }

            // Selection state is set only for papers with at least two levels that are not upgrade
            // exercises. With a single level, or when isGetUpgradeExercise is true, no level is
            // selected, layer-control visibility is left as it was, and neither the back-hierarchy
            // text nor Percent is set.
            if (paperDetail.paperLevelList != null && paperDetail.paperLevelList.Count > 1 && !isGetUpgradeExercise)
            {
                // The first level is marked selected and given a white background so it stands
                // apart from the gray ones.
                paperDetail.paperLevelList[0].IsSelectLeveled = true;
                object selectedBackground = System.Windows.Media.ColorConverter.ConvertFromString("#FFFFFF");
                if (selectedBackground != null)
                {
                    paperDetail.paperLevelList[0].LayerBackground = new SolidColorBrush((Color)selectedBackground);
                }
                paperDetail.IsLayerControlVisibility = Visibility.Visible;

                // Builds the prompt to advance to the second level: the localized AdvanceTo text
                // followed by the second level's name inside Chinese quotation marks. Index 1 is
                // always valid here because the condition requires more than one level.
                paperDetail.BackHierarchyName = LanguageFactory.LanguageKeys.GlobalLanguage_AdvanceTo + "“" + paperDetail.paperLevelList[1].levelName + "”";
                // Percent shows the accuracy of the first level, the one selected above.
                paperDetail.Percent = paperDetail.paperLevelList[0].accuracy;
            }
            return paperDetail;

        }

        //转化试卷的题目
        public static QuestionResp.Question PublishAchievementConvertQuestion(PaperQuestionList paperQuestion, HotType type)
        {

            QuestionResp.Question ques = new QuestionResp.Question()
            {
                title = paperQuestion.title,
                defaultscore = string.IsNullOrEmpty(paperQuestion.defaultScore)?0:StringUtils.ToDouble(paperQuestion.defaultScore),
                questionsequence = paperQuestion.Sequence,
                note = paperQuestion.note,
                questionid = paperQuestion.questionId,
                isTop = paperQuestion.isTop,
                typelevel = paperQuestion.typeLevel,
                typelevelname = paperQuestion.typeLevelName,
                typelevellabelid = paperQuestion.typeLevelLabelId,
                typelevellabelname = paperQuestion.typeLevelLabelName,
                wholeQuestionSequence = paperQuestion.wholeQuestionSequence,
                rowlable = paperQuestion.rowlable,
                itemEmpty = paperQuestion.itemEmpty,
                markResult=paperQuestion.result,
                Score=paperQuestion.score,
                CorrectScores=paperQuestion.score,
                cycleNum=paperQuestion.cycleNum,
                sequenceRelated=paperQuestion.sequenceRelated,
                degreename = paperQuestion.degreeName,
                degree=paperQuestion.degree,
                subjectid=paperQuestion.subjectId
            };
            ((QuestionResp.QuestionProperty)ques).result = paperQuestion.result;

            //成就结果使用question上报题型，showquestion上报小知识点题型
            if (String.IsNullOrEmpty(ques.typelevel))
            {
                // When the type level is empty, the question's own questionType and
                // questionTypeName are used. This runs before the label fallback below, so the
                // label can end up as questionTypeName.
                ques.typelevel = paperQuestion.questionType;
                ques.typelevelname = paperQuestion.questionTypeName;
            }
            // The three send-back flags are taken from the data only for HotHistory; every other
            // type forces all three to "0".
            if(type == HotType.HotHistory)
            {
                ques.IsSendBackAnswer = paperQuestion.isSendBackAnswer;
                ques.IsSendBackResult = paperQuestion.isSendBackResult;
                ques.IsSendBackNote = paperQuestion.isSendBackNote;
            }
            else
            {
                ques.IsSendBackAnswer = "0";
                ques.IsSendBackResult = "0";
                ques.IsSendBackNote = "0";
            }
            // A question with no score gets CorrectScores "0". The empty-markResult branch below
            // then overrides this with an empty string, so an unmarked question always ends with
            // CorrectScores "".
            if(string.IsNullOrEmpty(ques.CorrectScores))
            {
                ques.CorrectScores = "0";
            }

            //为空时取上报题型
            if (String.IsNullOrEmpty(ques.typelevellabelname))
            {
                ques.typelevellabelname = ques.typelevelname;
            }

            // markResult "1" means wrong, and any other non-empty value, such as "0", checks the
            // right box. With no markResult, neither box is checked.
            if (!String.IsNullOrEmpty(ques.markResult))
            {
                ques.IsRightChecked = ques.markResult != "1";
                ques.IsWrongChecked = ques.markResult == "1";
            }
            else
            {
                ques.CorrectScores = "";
                ques.IsRightChecked = false;
                ques.IsWrongChecked = false;
            }

            // The recommend flag and the right and wrong people counts default to "0" when
            // missing.
            ques.isRecommend = String.IsNullOrEmpty(paperQuestion.isRecommend) ? "0" : paperQuestion.isRecommend;
            ques.rightNum = String.IsNullOrEmpty(paperQuestion.rightPeopleNum) ? "0" : paperQuestion.rightPeopleNum;
            ques.wrongNum = String.IsNullOrEmpty(paperQuestion.wrongPeopleNum) ? "0" : paperQuestion.wrongPeopleNum;
            //2015-8-26 增加填空题的自动间话题
            ques.isautomark = paperQuestion.isAutoMark;
            ques.cycleNum = paperQuestion.cycleNum;

            //判断item列表
            if (paperQuestion.itemList != null && paperQuestion.itemList.Count > 0)
            {
                // Options are converted only when present; otherwise itemlist keeps the new
                // Question's default. The same applies to the note, file and answer lists below.
                List<QuestionResp.Itemlist> itemlists = new List<QuestionResp.Itemlist>();
                foreach (ItemList item in paperQuestion.itemList)
                {
                    QuestionResp.Itemlist itemlist = new QuestionResp.Itemlist()
                    {
                        content = item.content,
                        sequenceno = item.sequenceNo,
                        colNo = item.colNo,
                        height = item.height,
                        width = item.width
                    };
                    itemlists.Add(itemlist);
                }
                // Options and standard answers are stored as arrays, while notes and files are
                // stored as lists.
                ques.itemlist = itemlists.ToArray();
            }

            //判断note列表
            if (paperQuestion.noteFileList != null && paperQuestion.noteFileList.Count > 0)
            {
                List<QuestionResp.NoteFileList> notelists = new List<QuestionResp.NoteFileList>();
                foreach (NoteFileList note in paperQuestion.noteFileList)
                {
                    QuestionResp.NoteFileList noteFileList = new QuestionResp.NoteFileList()
                    {
                        filename = note.filename,
                        localpath = note.localpath,
                        size = note.size,
                        type = note.type

                    };
                    notelists.Add(noteFileList);
                }
                ques.noteFileList = notelists;
            }

            //判断file列表
            if (paperQuestion.fileList != null && paperQuestion.fileList.Count > 0)
            {
                List<QuestionResp.Filelist> filelists = new List<QuestionResp.Filelist>();
                foreach (File file in paperQuestion.fileList)
                {
                    QuestionResp.Filelist _filelist = new QuestionResp.Filelist()
                    {
                        fileId = file.fileId,
                        filename = file.fileName,
                        localpath = file.localPath,
                        size = file.size,
                        type = file.type,
                        streamPath = file.streamPath
                    };
                    filelists.Add(_filelist);
                }
                ques.filelist = filelists;
            }


            if (paperQuestion.answerList != null && paperQuestion.answerList.Count > 0)
            {
                List<QuestionResp.Answerlist> answerList = new List<QuestionResp.Answerlist>();
                foreach (AnswerList answer in paperQuestion.answerList)
                {
                    QuestionResp.Answerlist _answerlist = new QuestionResp.Answerlist()
                    {
                        content = answer.content,
                        score = string.IsNullOrEmpty(answer.score) ? 0 : StringUtils.ToDouble(answer.score),
                        sequenceno = answer.sequenceNo
                    };
                    answerList.Add(_answerlist);
                }
                ques.answerlist = answerList.ToArray();
            }

            //处理myanswer
            if (paperQuestion.myAnswerList != null && paperQuestion.myAnswerList.Count > 0)
            {
                // MyAnswer is created if needed and then cleared, so it holds exactly the
                // converted student answers in input order. When myAnswerList is null or empty,
                // MyAnswer is not touched.
                if (ques.MyAnswer == null)
                {
                    ques.MyAnswer = new List<QuestionResp.Answerlist>();
                }
                ques.MyAnswer.Clear();
                foreach (Answer answer in paperQuestion.myAnswerList)
                {
                    QuestionResp.Answerlist myanswerlist = new QuestionResp.Answerlist();
                    myanswerlist.content = answer.content;
                    myanswerlist.score = 0;
                    double scoreValue;
                    // An empty or unparseable score leaves 0: "2.5" gives 2.5 and "abc" gives 0.
                    // TryParse follows the current culture's number format.
                    if(!string.IsNullOrEmpty(answer.score) && double.TryParse(answer.score, out scoreValue))
                    {
                        myanswerlist.score = scoreValue;
                    }
                    myanswerlist.result = answer.result;
                    myanswerlist.sequenceno = answer.sequenceno;
                    ques.MyAnswer.Add(myanswerlist);
                }
            }
            // Sub-questions are always converted, which gives an empty collection when there are
            // none.
            ques.childquestionlist = ChildQuestionAchievementConvert(paperQuestion);
            return ques;
        }

        /// <summary>
        /// Converts the sub-questions of one raw question into view models in input order, each
        /// tagged with the parent's questionId. Returns an empty collection, never null, for a null
        /// question or one with no sub-questions. The defaulting rules match the parent conversion,
        /// but no right or wrong check flags are set here.
        /// </summary>
        public static ObservableCollection<QuestionResp.Childquestionlist> ChildQuestionAchievementConvert(PaperQuestionList paperQuestion)
        {
            ObservableCollection<QuestionResp.Childquestionlist> childquestionlist = new ObservableCollection<QuestionResp.Childquestionlist>();
            if (paperQuestion == null) return childquestionlist;
            if (paperQuestion.childQuestionList != null && paperQuestion.childQuestionList.Count > 0)
            {
                foreach (ChildQuestion childQuestion in paperQuestion.childQuestionList)
                {
                    // result and markResult both take childQuestion.result, and Score and
                    // CorrectScores both take the score string.
                    QuestionResp.Childquestionlist childQuestionItem = new QuestionResp.Childquestionlist()
                    {
                        ParentQuestionId=paperQuestion.questionId,
                        childid = childQuestion.childId,
                        defaultscore = string.IsNullOrEmpty(childQuestion.defaultScore)?0:StringUtils.ToDouble(childQuestion.defaultScore),
                        result = childQuestion.result,
                        markResult = childQuestion.result,
                        Score = childQuestion.score,
                        CorrectScores = childQuestion.score,
                        sequenceno = childQuestion.questionSequence,
                        note = childQuestion.note,
                        title = childQuestion.title,
                        typelevel = childQuestion.typeLevel,
                        typelevelname = childQuestion.typeLevelName,
                        typelevellabelid = childQuestion.typeLevelLabelId,
                        typelevellabelname = childQuestion.typeLevelLabelName,
                        isRecommend = string.IsNullOrEmpty(childQuestion.isRecommend)?"0":childQuestion.isRecommend,
                        rowlable = childQuestion.rowlable,
                        itemEmpty = childQuestion.itemEmpty,
                        isAutoMark = childQuestion.isAutoMark,
                        sequenceRelated = childQuestion.sequenceRelated
                    };

                    // Same order as for the parent: the "0" default comes first, and the
                    // empty-markResult check below can still replace it with "".
                    if (String.IsNullOrEmpty(childQuestionItem.CorrectScores))
                    {
                        childQuestionItem.CorrectScores = "0";
                    }

                    // The type fallback runs before the label fallback, so an empty label may end
                    // up as questionTypeName.
                    if (String.IsNullOrEmpty(childQuestionItem.typelevel))
                    {
                        childQuestionItem.typelevel = childQuestion.questionType;
                        childQuestionItem.typelevelname = childQuestion.questionTypeName;
                    }

                    //为空时取上报题型
                    if (String.IsNullOrEmpty(childQuestionItem.typelevellabelname))
                    {
                        childQuestionItem.typelevellabelname = childQuestionItem.typelevelname;
                    }
                    if (String.IsNullOrEmpty(childQuestionItem.markResult))
                    {
                        childQuestionItem.CorrectScores = "";
                    }

                    //判断item列表
                    if (childQuestion.itemList != null && childQuestion.itemList.Count > 0)
                    {
                        List<QuestionResp.Itemlist> itemlists = new List<QuestionResp.Itemlist>();
                        foreach (ItemList item in childQuestion.itemList)
                        {
                            QuestionResp.Itemlist itemlist = new QuestionResp.Itemlist()
                            {
                                content = item.content,
                                sequenceno = item.sequenceNo,
                                colNo = item.colNo,
                                height = item.height,
                                width = item.width
                            };
                            itemlists.Add(itemlist);
                        }
                        childQuestionItem.itemlist = itemlists.ToArray();
                    }

                    //判断file列表
                    if (childQuestion.fileList != null && childQuestion.fileList.Count > 0)
                    {
                        List<QuestionResp.Filelist> filelists = new List<QuestionResp.Filelist>();
                        foreach (File file in childQuestion.fileList)
                        {
                            QuestionResp.Filelist _filelist = new QuestionResp.Filelist()
                            {
                                fileId = file.fileId,
                                filename = file.fileName,
                                localpath = file.localPath,
                                size = file.size,
                                type = file.type,
                                streamPath = file.streamPath
                            };
                            filelists.Add(_filelist);
                        }
                        childQuestionItem.fileList = filelists;
                    }


                    if (childQuestion.answerList != null && childQuestion.answerList.Count > 0)
                    {
                        List<QuestionResp.Answerlist> answerList = new List<QuestionResp.Answerlist>();
                        foreach (AnswerList answer in childQuestion.answerList)
                        {
                            QuestionResp.Answerlist _answerlist = new QuestionResp.Answerlist()
                            {
                                content = answer.content,
                                score = string.IsNullOrEmpty(answer.score)?0:StringUtils.ToDouble(answer.score),
                                sequenceno = answer.sequenceNo
                            };
                            answerList.Add(_answerlist);
                        }
                        childQuestionItem.answerlist = answerList.ToArray();
                    }

                    //处理myanswer
                    if (childQuestion.myAnswerList != null && childQuestion.myAnswerList.Count > 0)
                    {

                        if (childQuestionItem.MyAnswer == null)
                        {
                            childQuestionItem.MyAnswer = new List<QuestionResp.Answerlist>();
                        }

                        // Clearing makes the list hold exactly this child's converted answers in
                        // input order.
                        childQuestionItem.MyAnswer.Clear();

                        foreach (Answer answer in childQuestion.myAnswerList)
                        {
                            QuestionResp.Answerlist myanswerlist = new QuestionResp.Answerlist();
                            myanswerlist.content = answer.content;
                            myanswerlist.score = 0;
                            double scoreValue;
                            if(!string.IsNullOrEmpty(answer.score) && double.TryParse(answer.score, out scoreValue))
                            {
                                myanswerlist.score = scoreValue;
                            }
                            myanswerlist.result = answer.result;
                            myanswerlist.sequenceno = answer.sequenceno;
                            childQuestionItem.MyAnswer.Add(myanswerlist);
                        }
                    }
                    //判断note列表
                    if (childQuestion.noteFileList != null && childQuestion.noteFileList.Count > 0)
                    {
                        List<QuestionResp.NoteFileList> notelists = new List<QuestionResp.NoteFileList>();
                        foreach (NoteFileList note in childQuestion.noteFileList)
                        {
                            QuestionResp.NoteFileList noteFileList = new QuestionResp.NoteFileList()
                            {
                                filename = note.filename,
                                localpath = note.localpath,
                                size = note.size,
                                type = note.type
                            };
                            notelists.Add(noteFileList);
                            childQuestionItem.noteFileList = notelists;
                        }

                    }
                    // The item is added only after all its lists have been filled.
                    childquestionlist.Add(childQuestionItem);
                }

            }
            return childquestionlist;
        }
    }
}
