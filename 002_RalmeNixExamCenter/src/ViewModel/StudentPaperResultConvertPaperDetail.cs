/*
 * Turns a graded student paper into the display model the result view binds to, writing into a
 * caller-supplied PaperList rather than returning a new one. PaperStudentResultConvertPaperDetail
 * copies the paper header and rewrites each question's student answers in place through the result
 * unzip service. It then merges every chapter of a level into one chapter and converts each
 * question with PublishAchievementConvertQuestion, which calls ChildQuestionAchievementConvert for
 * composite questions. The first level's questions become the displayed set, and layer colours and
 * selection are set last, once all levels exist.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using AddinService.Enum.Resource;
using AddinService.Interface.BusinessCommon;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Question;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using MelroRex.LaunchUtils;
using NoteFileList = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.NoteFileList;

namespace RalmeNix.ExamCenter.ViewModel
{
    /// <summary>
    /// Stateless holder of static conversion methods; nothing is cached between calls, so each call
    /// only affects the PaperList objects passed in.
    /// </summary>
    public class StudentPaperResultConvertPaperDetail
    {
        /// <summary>
        /// 学生端带答案试卷除理后,在PaperResult试卷学生答案结果
        /// </summary>
        /// <param name="paper"></param>
        /// <param name="type"></param>
        /// <param name="paperInfo"></param>
        public static void PaperStudentResultConvertPaperDetail(PaperList paper, string fontSize, HotType type,
            PaperList paperInfo)
        {
            // The header fields are copied one by one into paperInfo, and the level and question
            // collections are replaced with fresh ones below, so anything paperInfo held in those
            // collections before is dropped rather than merged.
            paperInfo.title = paper.title;
            paperInfo.paperCode = paper.paperCode;
            paperInfo.paperId = paper.paperId;
            paperInfo.grade = paper.grade;
            paperInfo.gradeName = paper.gradeName;
            paperInfo.termName = paper.termName;
            paperInfo.term = paper.term;
            paperInfo.subjectId = paper.subjectId;
            paperInfo.subjectName = paper.subjectName;
            paperInfo.share = paper.share;
            paperInfo.shareName = paper.shareName;
            paperInfo.sectionName = paper.sectionName;
            paperInfo.section = paper.section;
            paperInfo.status = paper.status;
            paperInfo.statusName = paper.statusName;
            paperInfo.avgDegree = paper.avgDegree;
            paperInfo.type = paper.type;
            paperInfo.typeName = paper.typeName;
            paperInfo.useTime = paper.useTime;
            paperInfo.passScore = paper.passScore;
            paperInfo.totalScore = paper.totalScore;
            paperInfo.excellentScore = paper.excellentScore;
            // A new collection is assigned before the loop because selfPassLevel objects are
            // appended to it, one per source level, in source order.
            paperInfo.paperLevelList = new ObservableCollection<PaperLevel>();
            paperInfo.creatorId = paper.creatorId;
            // AllQuestionList collects every question across all levels in one flat list, each
            // tagged later with its level's levelOrder.
            paperInfo.AllQuestionList = new ObservableCollection<Question>();
            foreach (PaperLevel passLevel in paper.paperLevelList)
            {
                // Only the level's name, order, response rate and accuracy are carried over; the
                // source chapter list is replaced by exactly one merged chapter built below.
                PaperLevel selfPassLevel = new PaperLevel
                {
                    levelName = passLevel.levelName,
                    levelOrder = passLevel.levelOrder,
                    responseRate = passLevel.responseRate,
                    accuracy = passLevel.accuracy,
                    paperChapterList = new List<PaperChapterList>()
                };
                // All source chapters of this level are flattened into this single chapter, which
                // takes its id, name, score and sequence from the first source chapter only.
                var paperChapter = new PaperChapterList();
                paperChapter.QuestionList = new ObservableCollection<Question>();
                paperChapter.paperQuestionList = new List<PaperQuestionList>();
                // Numbering restarts at 1 for each level and keeps counting across chapters; a
                // level with chapters of 2 and 1 questions yields sequences 1, 2 and 3 in the one
                // merged chapter.
                var paperSequence = 1;
                // The service is fetched from the business factory for each level; it does the
                // answer decoding and tag stripping used below.
                var stuResultUnZipService = BusinessFactory.GetInstance().GetStudentPaperResultUnZipService();
                // A level with no chapters still gets the empty merged chapter added at the end,
                // so every output level has exactly one chapter.
                if (passLevel.paperChapterList != null && passLevel.paperChapterList.Count > 0)
                {
                    paperChapter.chapterId = passLevel.paperChapterList[0].chapterId;
                    paperChapter.chapterName = passLevel.paperChapterList[0].chapterName;
                    paperChapter.chapterScore = passLevel.paperChapterList[0].chapterScore;
                    paperChapter.chapterSequence = passLevel.paperChapterList[0].chapterSequence;
                    foreach (PaperChapterList questionChapter in passLevel.paperChapterList)
                    {
                        if (questionChapter.paperQuestionList != null)
                        {
                            // Questions are processed in source order, and their answer lists are
                            // mutated on the source objects themselves, so the input paper is
                            // changed by this call.
                            foreach (PaperQuestionList paperQuestion in questionChapter.paperQuestionList)
                            {
                                // Because && binds tighter than ||, this reads as type level 5, or
                                // type level 4 that is not auto-marked; both go through
                                // AnalysisStudentResultContent, whose result replaces
                                // myAnswerList.
                                if (paperQuestion.typeLevel == "5" || paperQuestion.typeLevel == "4" && paperQuestion.isAutoMark != "1")
                                {
                                    // 对客观题或主观题手动批改的试题结果进行处理
                                    paperQuestion.myAnswerList = stuResultUnZipService.AnalysisStudentResultContent(
                                        paperQuestion.myAnswerList, paperQuestion.typeLevel, paperQuestion.isAutoMark);
                                }
                                else if (paperQuestion.typeLevel == "4" && paperQuestion.isAutoMark == "1" &&
                                         paperQuestion.myAnswerList != null)
                                {
                                    // 去掉被试内容中的学科ffff标签
                                    foreach (Answer myAnswer in paperQuestion.myAnswerList)
                                    {
                                        if (myAnswer != null && string.IsNullOrEmpty(myAnswer.content) == false)
                                        {
                                            myAnswer.content = stuResultUnZipService.ReplaceScienceWord(myAnswer.content);
                                        }
                                    }
                                }


                                //子试题处理
                                if (paperQuestion.typeLevel == "6" || paperQuestion.typeLevel == "7")
                                {
                                    if (paperQuestion.childQuestionList != null)
                                    {
                                        foreach (ChildQuestion childQuestionList in paperQuestion.childQuestionList)
                                        {
                                            // Unlike the top-level branch, a child is decoded only
                                            // when it has at least one result picture; without
                                            // pictures it falls through to the next check, which
                                            // does not match it because that check requires
                                            // auto-marking.
                                            if (childQuestionList.typeLevel == "5" ||
                                                (childQuestionList.typeLevel == "4" &&
                                                childQuestionList.isAutoMark != "1"))
                                            {
                                                // 对客观题或主观题手动批改的试题结果进行处理
                                                if (childQuestionList.resultPicList != null && childQuestionList.resultPicList.Count > 0)
                                                {
                                                    childQuestionList.myAnswerList = stuResultUnZipService.AnalysisStudentResultContent(
                                                        childQuestionList.myAnswerList, childQuestionList.typeLevel, childQuestionList.isAutoMark);
                                                    // After decoding, continue moves straight to the
                                                    // next child so the auto-marked branch below is not
                                                    // evaluated for it.
                                                    continue;
                                                }
                                            }
                                            if (childQuestionList.typeLevel == "4" &&
                                                childQuestionList.isAutoMark == "1" &&
                                                childQuestionList.myAnswerList != null)
                                            {
                                                // 去掉被试内容中的学科ffff标签
                                                foreach (Answer myAnswer in childQuestionList.myAnswerList)
                                                {
                                                    if (myAnswer != null && string.IsNullOrEmpty(myAnswer.content) == false)
                                                    {
                                                        myAnswer.content = stuResultUnZipService.ReplaceScienceWord(myAnswer.content);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                }

                                #region 处理语音题

                                // Type level 9 answers are rebuilt only when a result file exists;
                                // otherwise the question's answers pass through unchanged.
                                if (paperQuestion.typeLevel == "9")
                                {
                                    // The stored first answer is replaced by one synthetic answer
                                    // that shows an audio icon linked to the recorded file,
                                    // followed by the accuracy text.
                                    if (paperQuestion.resultPicList != null && paperQuestion.resultPicList.Count > 0)
                                    {
                                        if (paperQuestion.myAnswerList == null)
                                        {
                                            paperQuestion.myAnswerList = new List<Answer>();
                                        }

                                        // The accuracy is read from the first existing answer
                                        // before the list is cleared; for example, content "85" is
                                        // inserted into the localized
                                        // GlobalLanguage_AccuracyFormat pattern, and with no prior
                                        // answer the accuracy stays empty.
                                        string accuracy = string.Empty;
                                        if (paperQuestion.myAnswerList.Count > 0)
                                        {
                                            accuracy = string.Format(
                                                LanguageFactory.GetStringByKey("GlobalLanguage_AccuracyFormat"),
                                                paperQuestion.myAnswerList[0].content);
                                        }

                                        // Clearing here makes the rebuilt list hold exactly one
                                        // answer no matter how many there were before.
                                        paperQuestion.myAnswerList.Clear();
                                        var answer = new Answer();
                                        // Only the first result file is used, and only when its
                                        // path is non-empty and FileUtils.IsAudio accepts it;
                                        // otherwise the added answer gets no content from this
                                        // method.
                                        if (string.IsNullOrEmpty(paperQuestion.resultPicList[0].resultPicPath) == false && FileUtils.IsAudio(paperQuestion.resultPicList[0].resultPicPath))
                                        {
                                            // The stored path or file id is resolved to a server
                                            // address, which goes into the code attribute so the
                                            // player can fetch the recording, while src points at
                                            // the local icon image.
                                            var serverUri = ServerUriService.GetServerUriByRelativePathOrFileId(paperQuestion.resultPicList[0].resultPicPath, null);

                                            string uri = SystemConstValue.CURRENT_PATH_RIGHT + "Themes/Images/Button/hotAudio.png";

                                            answer.content += "<img src=\"" + uri + "\" type=\"Audio\"  code=\"" + serverUri + "\" />" + accuracy; 
                                        }

                                        // The synthetic answer is given sequence "0", and it is
                                        // the answer that PublishAchievementConvertQuestion later
                                        // copies into MyAnswer.
                                        answer.sequenceno = "0";
                                        paperQuestion.myAnswerList.Add(answer);
                                    }
                                }

                                #endregion 处理语音题



                                // The sequence must be set before conversion, because
                                // PublishAchievementConvertQuestion copies it into
                                // questionsequence.
                                paperQuestion.Sequence = paperSequence.ToString();
                                paperChapter.paperQuestionList.Add(paperQuestion);

                                // This Question goes into the merged chapter's list; the instance
                                // below is built by a second, separate conversion, so the two
                                // lists hold different objects for the same source question.
                                paperChapter.QuestionList.Add(PublishAchievementConvertQuestion(paperQuestion, type));
                                paperSequence++;

                                // Only the AllQuestionList copy is tagged with LevelId, which
                                // records which level the question came from in the flat list.
                                Question questAll = PublishAchievementConvertQuestion(paperQuestion, type);
                                questAll.LevelId = passLevel.levelOrder;
                                paperInfo.AllQuestionList.Add(questAll);
                            }
                        }
                    }
                }

                // Each output level gets its one merged chapter here, whether or not any questions
                // were found.
                selfPassLevel.paperChapterList.Add(paperChapter);
                paperInfo.paperLevelList.Add(selfPassLevel);
            }

            // The displayed questions are always taken from the first level's merged chapter, and
            // they are the same instances held in that chapter's QuestionList.
            paperInfo.DisplayQuestions.Clear();
            foreach (var question in paperInfo.paperLevelList[0].paperChapterList[0].QuestionList)
            {
                paperInfo.DisplayQuestions.Add(question);
            }

            // Every level first gets the unselected grey background; the selected level is
            // switched to white afterwards only when there are several levels.
            foreach (var layer in paperInfo.paperLevelList)
            {
                var layerBackground = ColorConverter.ConvertFromString("#EDEDED");

                // ColorConverter.ConvertFromString returns an object, so it is checked for null
                // before the cast to Color.
                if (layerBackground != null)
                {
                    layer.LayerBackground = new SolidColorBrush((Color)layerBackground);
                }
            }

            //如果有修炼层则默认第一层
            if (paperInfo.paperLevelList != null && paperInfo.paperLevelList.Count > 1)
            {
                // With more than one level, the first is selected, its background turns white, and
                // the layer switcher is made visible; a single-level paper leaves selection and
                // visibility as they were.
                paperInfo.paperLevelList[0].IsSelectLeveled = true;
                var layerBackground = ColorConverter.ConvertFromString("#FFFFFF");
                if (layerBackground != null)
                {
                    paperInfo.paperLevelList[0].LayerBackground = new SolidColorBrush((Color) layerBackground);
                }

                paperInfo.IsLayerControlVisibility = Visibility.Visible;

                // The advance label names the second level, wrapped in Chinese quotation marks,
                // and the header percentage shows the first level's accuracy.
                paperInfo.BackHierarchyName = LanguageFactory.LanguageKeys.GlobalLanguage_AdvanceTo +
                                              "“" + paperInfo.paperLevelList[1].levelName + "”";
                paperInfo.Percent = paperInfo.paperLevelList[0].accuracy;
            }
        }


        /// <summary>
        /// 学生端已经发布成绩的PaperList转换为试题详细Question
        /// </summary>
        /// <param name="paperQuestion"></param>
        /// <returns></returns>
        public static Question PublishAchievementConvertQuestion(PaperQuestionList paperQuestion, HotType type)
        {
            // Builds a fresh Question each call; result feeds both result and markResult, and
            // score feeds both Score and CorrectScores, so the grade view and the correction view
            // start with the same values.
            Question question = new Question
            {
                title = paperQuestion.title,
                defaultscore = string.IsNullOrEmpty(paperQuestion.defaultScore) ? 0 : StringUtils.ToDouble(paperQuestion.defaultScore),
                result = paperQuestion.result,
                questionsequence = paperQuestion.Sequence,
                note = paperQuestion.note,
                questionid = paperQuestion.questionId,
                questioncode = paperQuestion.questionCode,
                isTop = paperQuestion.isTop,
                typelevel = paperQuestion.typeLevel,
                typelevelname = paperQuestion.typeLevelName,
                typelevellabelid = paperQuestion.typeLevelLabelId,
                typelevellabelname = paperQuestion.typeLevelLabelName,
                wholeQuestionSequence = paperQuestion.wholeQuestionSequence,
                rowlable = paperQuestion.rowlable,
                itemEmpty = paperQuestion.itemEmpty,
                markResult = paperQuestion.result, //试题批改结果，主观题专用
                Score = paperQuestion.score,
                CorrectScores = paperQuestion.score,
                subjectid = paperQuestion.subjectId,
                paragraphid = paperQuestion.paragraphId,
                grade = paperQuestion.grade,
                term = paperQuestion.term,
                degree = paperQuestion.degree,
                degreename = paperQuestion.degreeName,
            };


            //适配老师端的试题,获取试题类型,试题类型id，
            if (string.IsNullOrEmpty(question.typelevel))
            {
                // When typeLevel is empty, questionType and questionTypeName are used instead;
                // this runs before the label fallback below, so the label can end up as
                // questionTypeName.
                question.typelevel = paperQuestion.questionType;
                question.typelevelname = paperQuestion.questionTypeName;
            }

            // Send-back flags are copied only for student homework; every other HotType gets "0"
            // for all three flags.
            if (type == HotType.StudentHomework)
            {
                question.IsSendBackAnswer = paperQuestion.isSendBackAnswer;
                question.IsSendBackResult = paperQuestion.isSendBackResult;
                question.IsSendBackNote = paperQuestion.isSendBackNote;
            }
            else
            {
                question.IsSendBackAnswer = "0";
                question.IsSendBackResult = "0";
                question.IsSendBackNote = "0";
            }

            //适配老师端的试题
            if (string.IsNullOrEmpty(question.CorrectScores))
            {
                // An empty corrected score is normalised to "0" so views reading CorrectScores
                // always get a value.
                question.CorrectScores = "0";
            }

            if (string.IsNullOrEmpty(question.typelevellabelname))
            {
                question.typelevellabelname = question.typelevelname;
            }

            // Right and wrong counts default to "0" when the source sends nothing.
            question.rightNum = string.IsNullOrEmpty(paperQuestion.rightPeopleNum) ? "0" : paperQuestion.rightPeopleNum;
            question.wrongNum = string.IsNullOrEmpty(paperQuestion.wrongPeopleNum) ? "0" : paperQuestion.wrongPeopleNum;
            question.isautomark = paperQuestion.isAutoMark;

            // The knowledge list is created only when the source list has items, so questions
            // without knowledge points keep whatever knowledgelist the Question starts with.
            if (CollectionUtils.IsNotEmpty(paperQuestion.knowledgeList))
            {
                question.knowledgelist = new ObservableCollection<Knowledgelist>();
                CollectionUtils.AddRange(question.knowledgelist, paperQuestion.knowledgeList);
            }

            // Options are copied field by field into a new array, keeping source order; with no
            // options, itemlist is left unassigned.
            if (paperQuestion.itemList != null && paperQuestion.itemList.Count > 0)
            {
                List<Itemlist> itemlistList = new List<Itemlist>();
                foreach (ItemList itemList in paperQuestion.itemList)
                {
                    Itemlist itemlistNew = new Itemlist
                    {
                        content = itemList.content,
                        sequenceno = itemList.sequenceNo,
                        colNo = itemList.colNo,
                        height = itemList.height,
                        width = itemList.width
                    };
                    itemlistList.Add(itemlistNew);
                }

                question.itemlist = itemlistList.ToArray();
            }

            // Note attachments are converted from the paper-info model to the question-detail
            // NoteFileList type named by the alias at the top of the file.
            if (paperQuestion.noteFileList != null && paperQuestion.noteFileList.Count > 0)
            {
                List<NoteFileList> noteFileList = new List<NoteFileList>();
                foreach (RalmeNix.JsonModel.Paper.GetPaperInfo.NoteFileList notefile in paperQuestion.noteFileList)
                {
                    var noteFileListNew = new NoteFileList
                    {
                        filename = notefile.filename,
                        localpath = notefile.localpath,
                        size = notefile.size,
                        type = notefile.type
                    };
                    noteFileList.Add(noteFileListNew);
                }

                question.noteFileList = noteFileList;
            }

            // Attachment files keep their stream path as well as the local path; this differs from
            // note files, which carry no stream path.
            if (paperQuestion.fileList != null && paperQuestion.fileList.Count > 0)
            {
                List<Filelist> fileList = new List<Filelist>();
                foreach (RalmeNix.JsonModel.Paper.GetPaperInfo.File file in paperQuestion.fileList)
                {
                    var fileListNew = new Filelist();
                    fileListNew.filename = file.fileName;
                    fileListNew.localpath = file.localPath;
                    fileListNew.size = file.size;
                    fileListNew.type = file.type;
                    fileListNew.streamPath = file.streamPath;
                    fileList.Add(fileListNew);
                }

                question.filelist = fileList;
            }

            if (paperQuestion.answerList != null && paperQuestion.answerList.Count > 0)
            {
                var answerList = new List<Answerlist>();
                foreach (var answer in paperQuestion.answerList)
                {
                    var answerlistNew = new Answerlist
                    {
                        content = answer.content,
                        score = string.IsNullOrEmpty(answer.score) ? 0 : StringUtils.ToDouble(answer.score),
                        sequenceno = answer.sequenceNo,
                    };
                    answerList.Add(answerlistNew);
                }

                question.answerlist = answerList.ToArray();
            }

            // The student's answers, already rewritten by the caller for decoded or audio
            // questions, are copied into MyAnswer; the list is created if needed and cleared so it
            // holds only these entries.
            if (paperQuestion.myAnswerList != null && paperQuestion.myAnswerList.Count > 0)
            {
                if (question.MyAnswer == null)
                {
                    question.MyAnswer = new List<Answerlist>();
                }

                question.MyAnswer.Clear();
                foreach (var answer in paperQuestion.myAnswerList)
                {
                    var answerlistNew = new Answerlist();
                    answerlistNew.content = answer.content;
                    answerlistNew.score = 0;
                    if (string.IsNullOrEmpty(answer.score) == false)
                    {
                        answerlistNew.score = System.Convert.ToDouble(answer.score);
                    }

                    answerlistNew.sequenceno = answer.sequenceno;
                    question.MyAnswer.Add(answerlistNew);
                }
            }

            // childquestionlist is always assigned, as an empty collection when there are no
            // children.
            question.childquestionlist = ChildQuestionAchievementConvert(paperQuestion);

            return question;
        }

        /// <summary>
        /// 处理复合题集合
        /// </summary>
        /// <param name="paperQuestion"></param>
        public static ObservableCollection<Childquestionlist> ChildQuestionAchievementConvert(
            PaperQuestionList paperQuestion)
        {
            // The result collection is created first so that every path, including a null
            // question, returns a non-null collection.
            ObservableCollection<Childquestionlist> childQuestionList = new ObservableCollection<Childquestionlist>();

            if (paperQuestion == null)
            {
                return childQuestionList;
            }

            if (paperQuestion.childQuestionList != null && paperQuestion.childQuestionList.Count > 0)
            {
                foreach (var childQuestion in paperQuestion.childQuestionList)
                {
                    var childListNew = new Childquestionlist();
                    // Each child records its parent's questionId, linking it back to the composite
                    // question it belongs to.
                    childListNew.ParentQuestionId = paperQuestion.questionId;
                    childListNew.childid = childQuestion.childId;
                    // The same normalisation as the parent applies: an empty default score becomes
                    // 0, and result and score each feed two fields.
                    childListNew.defaultscore = string.IsNullOrEmpty(childQuestion.defaultScore)
                        ? 0
                        : StringUtils.ToDouble(childQuestion.defaultScore);
                    childListNew.result = childQuestion.result;
                    childListNew.markResult = childQuestion.result;
                    childListNew.Score = childQuestion.score;
                    childListNew.CorrectScores = childQuestion.score;

                    //适配老师端的子试题
                    if (string.IsNullOrEmpty(childListNew.CorrectScores))
                    {
                        // An empty child corrected score becomes "0", matching the parent
                        // conversion.
                        childListNew.CorrectScores = "0";
                    }

                    childListNew.note = childQuestion.note;
                    childListNew.title = childQuestion.title;
                    childListNew.typelevel = childQuestion.typeLevel;
                    childListNew.typelevelname = childQuestion.typeLevelName;

                    // The type fallback runs before the label fallback, so a child with no
                    // typeLevel and no label ends up labelled with questionTypeName.
                    if (string.IsNullOrEmpty(childQuestion.typeLevel))
                    {
                        childListNew.typelevel = childQuestion.questionType;
                        childListNew.typelevelname = childQuestion.questionTypeName;
                    }

                    childListNew.typelevellabelid = childQuestion.typeLevelLabelId;
                    childListNew.typelevellabelname = childQuestion.typeLevelLabelName;

                    //适配老师端的复合子试题
                    if (string.IsNullOrEmpty(childListNew.typelevellabelname))
                    {
                        childListNew.typelevellabelname = childListNew.typelevelname;
                    }
                    
                    // The child conversion copies no knowledge points and no right or wrong
                    // counts, unlike the parent conversion.
                    childListNew.rowlable = childQuestion.rowlable;
                    childListNew.itemEmpty = childQuestion.itemEmpty;
                    childListNew.isAutoMark = childQuestion.isAutoMark;

                    // Child options are copied into a new array in source order, as for the
                    // parent.
                    if (childQuestion.itemList != null && childQuestion.itemList.Count > 0)
                    {
                        List<Itemlist> itemlistList = new List<Itemlist>();
                        foreach (ItemList itemList in childQuestion.itemList)
                        {
                            Itemlist itemlistNew = new Itemlist
                            {
                                content = itemList.content,
                                sequenceno = itemList.sequenceNo,
                                colNo = itemList.colNo,
                                height = itemList.height,
                                width = itemList.width
                            };
                            itemlistList.Add(itemlistNew);
                        }

                        childListNew.itemlist = itemlistList.ToArray();
                    }

                    // Child attachment files keep their stream paths, as in the parent conversion.
                    if (childQuestion.fileList != null && childQuestion.fileList.Count > 0)
                    {
                        List<Filelist> fileList = new List<Filelist>();
                        foreach (RalmeNix.JsonModel.Paper.GetPaperInfo.File file in childQuestion.fileList)
                        {
                            var fileListNew = new Filelist();
                            fileListNew.filename = file.fileName;
                            fileListNew.localpath = file.localPath;
                            fileListNew.size = file.size;
                            fileListNew.type = file.type;
                            fileListNew.streamPath = file.streamPath;
                            fileList.Add(fileListNew);
                        }

                        childListNew.fileList = fileList;
                    }

                    if (childQuestion.answerList != null && childQuestion.answerList.Count > 0)
                    {
                        var answerList = new List<Answerlist>();
                        foreach (var answer in childQuestion.answerList)
                        {
                            var answerlistNew = new Answerlist
                            {
                                content = answer.content,
                                score = string.IsNullOrEmpty(answer.score) ? 0 : StringUtils.ToDouble(answer.score),
                                sequenceno = answer.sequenceNo,
                            };
                            answerList.Add(answerlistNew);
                        }

                        childListNew.answerlist = answerList.ToArray();
                    }

                    if (childQuestion.myAnswerList != null && childQuestion.myAnswerList.Count > 0)
                    {
                        if (childListNew.MyAnswer == null)
                        {
                            childListNew.MyAnswer = new List<Answerlist>();
                        }

                        childListNew.MyAnswer.Clear();
                        foreach (var answer in childQuestion.myAnswerList)
                        {
                            var answerlistNew = new Answerlist();
                            answerlistNew.content = answer.content;
                            answerlistNew.score = 0;
                            if (string.IsNullOrEmpty(answer.score) == false)
                            {
                                answerlistNew.score = System.Convert.ToDouble(answer.score);
                            }

                            answerlistNew.sequenceno = answer.sequenceno;
                            childListNew.MyAnswer.Add(answerlistNew);
                        }
                    }

                    // Child note files are converted to the aliased question-detail NoteFileList
                    // type, field by field.
                    if (childQuestion.noteFileList != null && childQuestion.noteFileList.Count > 0)
                    {
                        List<NoteFileList> noteFileList = new List<NoteFileList>();
                        foreach (RalmeNix.JsonModel.Paper.GetPaperInfo.NoteFileList notefile in childQuestion.noteFileList)
                        {
                            var noteFileListNew = new NoteFileList
                            {
                                filename = notefile.filename,
                                localpath = notefile.localpath,
                                size = notefile.size,
                                type = notefile.type
                            };
                            noteFileList.Add(noteFileListNew);
                        }

                        childListNew.noteFileList = noteFileList;
                    }

                    // Children are appended in source order, so their positions match the source
                    // childQuestionList.
                    childQuestionList.Add(childListNew);
                }
            }

            return childQuestionList;
        }
    }
}
