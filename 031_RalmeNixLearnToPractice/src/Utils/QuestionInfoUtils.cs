/*
 * Converts a question from the question-resource list into the detail question model, including
 * its child questions. QuestionResourceConvertQuestionDetail copies the scalar fields and fills
 * defaults for empty scores and counts. It then rebuilds the knowledge, teaching-material, item,
 * answer and attachment lists, and last calls ChildQuestionConvert for the sub-questions.
 * Attachment paths are resolved through the server URI service. Stream paths use a format type
 * that the resource type service derives from each file name's extension. Both methods are static
 * and keep no state between calls.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RalmeNix.BusinessCommon;
using ServerConfig = RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.JsonModel.Question;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using MelroRex.LaunchUtils;

namespace RalmeNix.LearnToPractice.Utils
{
    /// <summary>
    /// 试题资源转换帮助类
    /// </summary>
    public class QuestionInfoUtils
    {
        #region 试题资源对象转试题详细对象

        /// <summary>
        /// 试题资源对象转试题详细对象
        /// </summary>
        /// <returns>转换后的对应试题的详细对象</returns>
        public static GetQuestionDetailResp.Question QuestionResourceConvertQuestionDetail(JsonModel.ResourceOperate.getQuestionResourceList.question qsDetail)
        {
            // Built field by field from the source; when a source list is null or empty, the
            // matching target list is never assigned and keeps its default.
            var info = new GetQuestionDetailResp.Question();

            #region 试题信息

            info.title = qsDetail.title;

            info.isAllowEdit = qsDetail.isAllowEdit;

            info.defaultscore = string.IsNullOrEmpty(qsDetail.defaultScore) ? 0 : qsDetail.defaultScore.ToDouble();
            info.sharerange = qsDetail.shareRange;
            info.degree = qsDetail.degree;
            info.degreename = qsDetail.degreeName;
            info.note = qsDetail.note;
            info.questionid = qsDetail.questionId;
            info.questioncode = qsDetail.questionCode;
            info.typelevel = qsDetail.typeLevel;
            info.typelevelname = qsDetail.typeLevelName;
            info.typelevellabelid = qsDetail.typeLevelLabelId;
            info.typelevellabelname = qsDetail.typeLevelLabelName;
            // Falls back to the type-level name when the label name is null or empty; for example,
            // a label name of "" with a type-level name "X" gives "X".
            if (string.IsNullOrEmpty(info.typelevellabelname))
            {
                info.typelevellabelname = qsDetail.typeLevelName;
            }
            info.isDownload = qsDetail.isDownload;
            info.resPackagePath = qsDetail.resPackagePath;
            // Normalized to exactly "1" or "0": only the string "1" stays "1", and null, "0" or
            // any other text becomes "0".
            info.isautomark = qsDetail.isAutoMark == "1" ? "1" : "0";
            info.creator = qsDetail.creator;

            info.rowlable = qsDetail.rowlable;
            info.itemEmpty = qsDetail.itemEmpty;
            info.background = qsDetail.background;
            info.subjectid = qsDetail.subjectId;
            info.paragraphid = qsDetail.paragraphId;
            info.grade = qsDetail.grade;
            info.term = qsDetail.term;


            // wrongPeopleNum is copied as given, while wrongNum two lines below takes the same
            // source value with null or empty replaced by "0".
            info.wrongPeopleNum = qsDetail.wrongPeopleNum;
            info.referTimes = qsDetail.referTimes;
            // Missing counts default to the string "0" rather than staying null or empty.
            info.rightNum = string.IsNullOrEmpty(qsDetail.rightPeopleNum) ? "0" : qsDetail.rightPeopleNum; //试题答对次数
            info.wrongNum = string.IsNullOrEmpty(qsDetail.wrongPeopleNum) ? "0" : qsDetail.wrongPeopleNum; //试题答错数
            info.cycleNum = qsDetail.cycleNum; //循环练习次数
            info.sequenceRelated = qsDetail.sequenceRelated;

            // Each knowledge entry is copied by id and name into a new list, which is then wrapped
            // as an observable collection for binding.
            if (qsDetail.knowledgeList != null && qsDetail.knowledgeList.Count > 0)
            {
                var knowledges = new List<Knowledgelist>();
                foreach (var knowledgeName in qsDetail.knowledgeList)
                {
                    var knowledgelist = new Knowledgelist { knowledgeId = knowledgeName.knowledgeId, knowledgeName = knowledgeName.knowledgeName };
                    knowledges.Add(knowledgelist);
                }
                info.knowledgelist = knowledges.ToObservableCollection();
            }

            // A material is added only when it is non-null and has at least one chapter. Materials
            // without chapters are dropped, so when none qualify the target list exists but is
            // empty.
            if (qsDetail.teachingMaterialList != null && qsDetail.teachingMaterialList.Count > 0)
            {
                info.teachingmateriallist = new List<GetQuestionDetailResp.TeachingMaterialInfo>();
                foreach (var teachingMaterialInfo in qsDetail.teachingMaterialList)
                {
                    if (teachingMaterialInfo != null)
                    {
                        var teachingMaterial = new GetQuestionDetailResp.TeachingMaterialInfo
                        {
                            teachingmaterialid = teachingMaterialInfo.teachingMaterialID,
                            teachingmaterialname = teachingMaterialInfo.teachingMaterialName,
                            chapterlist = new List<GetQuestionDetailResp.ChapterInfo>()
                        };
                        if (teachingMaterialInfo.chapterList != null &&
                            teachingMaterialInfo.chapterList.Count > 0)
                        {
                            foreach (var chapterInfo in teachingMaterialInfo.chapterList)
                            {
                                var item = new GetQuestionDetailResp.ChapterInfo
                                {
                                    chapterid = chapterInfo.chapterId,
                                    chaptername = chapterInfo.chapterName
                                };
                                teachingMaterial.chapterlist.Add(item);
                            }
                            info.teachingmateriallist.Add(teachingMaterial);
                        }
                    }
                }
            }

            // Items keep their source order and are copied field for field, including the column
            // number and the width and height, into an array.
            if ((qsDetail.itemList != null) && (qsDetail.itemList.Count > 0))
            {
                var itemList = new List<GetQuestionDetailResp.Itemlist>();
                foreach (var sourceItem in qsDetail.itemList)
                {
                    var convertedItem = new GetQuestionDetailResp.Itemlist
                    {
                        content = sourceItem.content,
                        sequenceno = sourceItem.sequenceNo,
                        colNo = sourceItem.colNo,
                        width = sourceItem.width,
                        height = sourceItem.height
                    };
                    itemList.Add(convertedItem);
                }
                info.itemlist = itemList.ToArray();
            }

            // Each note attachment gets two addresses. localpath resolves the relative path to a
            // server URI. streamPath is built from the source stream path and the format type of
            // the file name's extension, with an empty string passed in place of a file id.
            if (qsDetail.noteFileList != null && qsDetail.noteFileList.Count > 0)
            {
                var noteFiles = new List<GetQuestionDetailResp.NoteFileList>();
                foreach (var file7 in qsDetail.noteFileList)
                {
                    var noteFile = new GetQuestionDetailResp.NoteFileList
                    {
                        filename = file7.fileName,
                        localpath = ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId(file7.localPath),
                        size = file7.size,
                        type = file7.type
                    };

                    // The extension is taken from fileName, not from localPath, so the format type
                    // depends on how the file is named.
                    var fileExt = FileUtils.GetFileExtNonePoint2(file7.fileName);
                    var formatType = BusinessCommon.BusinessFactory.GetInstance().GetResourceTypeService().
                                        GetFormatTypeByExt(fileExt);

                    noteFile.streamPath = ServerConfig.ServerUriService.GetStreamUri(string.Empty, file7.streamPath, formatType);

                    noteFiles.Add(noteFile);
                }
                info.noteFileList = noteFiles;
            }

            // Same conversion as the note files, applied to the question's main attachment list.
            if (qsDetail.fileList != null && qsDetail.fileList.Count > 0)
            {
                var files = new List<GetQuestionDetailResp.Filelist>();
                foreach (var file8 in qsDetail.fileList)
                {
                    var fileItem = new GetQuestionDetailResp.Filelist
                    {
                        filename = file8.fileName,
                        localpath = ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId(file8.localPath),
                        size = file8.size,
                        type = file8.type
                    };

                    var fileExt = FileUtils.GetFileExtNonePoint2(file8.fileName);
                    var formatType = BusinessCommon.BusinessFactory.GetInstance().GetResourceTypeService().
                                        GetFormatTypeByExt(fileExt);

                    fileItem.streamPath = ServerConfig.ServerUriService.GetStreamUri(string.Empty, file8.streamPath, formatType);

                    files.Add(fileItem);
                }
                info.filelist = files;
            }
            if (qsDetail.answerList != null && qsDetail.answerList.Count > 0)
            {
                var answerList = new List<GetQuestionDetailResp.Answerlist>();
                foreach (var answer in qsDetail.answerList)
                {
                    var answerItem = new GetQuestionDetailResp.Answerlist
                    {
                        content = answer.content,
                        score = answer.score.ToDouble(),
                        sequenceno = answer.sequenceNo
                    };
                    answerList.Add(answerItem);
                }
                info.answerlist = answerList.ToArray();
            }
            // Always assigned, because ChildQuestionConvert returns an empty collection rather
            // than null when there are no children.
            info.childquestionlist = ChildQuestionConvert(qsDetail);
            #endregion

            return info;
        }

        #endregion

        #region 子题 包括小题、填空题 结构体转换

        /// <summary>
        /// 子题 包括小题、填空题 结构体转换
        /// </summary>
        /// <param name="paperQuestion"></param>
        /// <returns></returns>
        public static ObservableCollection<GetQuestionDetailResp.Childquestionlist> ChildQuestionConvert(JsonModel.ResourceOperate.getQuestionResourceList.question paperQuestion)
        {
            var result = new ObservableCollection<GetQuestionDetailResp.Childquestionlist>();
            // A null question or one without children gives an empty, non-null collection, so
            // callers can enumerate the result without checking.
            if (paperQuestion == null)
            {
                return result;
            }
            if (paperQuestion.childQuestionList != null && paperQuestion.childQuestionList.Count > 0)
            {
                foreach (var childQuestion in paperQuestion.childQuestionList)
                {
                    var Childquestion = new GetQuestionDetailResp.Childquestionlist();
                    Childquestion.childid = childQuestion.childId;

                    Childquestion.defaultscore = string.IsNullOrEmpty(childQuestion.defaultScore) ? 0 : childQuestion.defaultScore.ToDouble();

                    Childquestion.note = childQuestion.note;
                    Childquestion.title = childQuestion.title;
                    Childquestion.typelevel = childQuestion.typeLevel;
                    // The type-level name comes from questionTypeName, and unlike the parent there
                    // is no fallback when the label name is empty.
                    Childquestion.typelevelname = childQuestion.questionTypeName;

                    Childquestion.typelevellabelid = childQuestion.typeLevelLabelId;
                    Childquestion.typelevellabelname = childQuestion.typeLevelLabelName;

                    // Copied raw, without the "1"/"0" normalization that the parent question's
                    // isautomark gets.
                    Childquestion.isAutoMark = childQuestion.isAutoMark;
                    // The child's sequence number is taken from questionSequence.
                    Childquestion.sequenceno = childQuestion.questionSequence;

                    Childquestion.itemEmpty = childQuestion.itemEmpty;
                    Childquestion.rowlable = childQuestion.rowlable;
                    Childquestion.sequenceRelated = childQuestion.sequenceRelated;

                    // Same item conversion as the parent question, kept in source order and stored
                    // as an array.
                    if ((childQuestion.itemList != null) && (childQuestion.itemList.Count > 0))
                    {
                        var itemList = new List<GetQuestionDetailResp.Itemlist>();
                        foreach (var sourceItem in childQuestion.itemList)
                        {
                            var convertedItem = new GetQuestionDetailResp.Itemlist
                            {
                                content = sourceItem.content,
                                sequenceno = sourceItem.sequenceNo,
                                colNo = sourceItem.colNo,
                                width = sourceItem.width,
                                height = sourceItem.height
                            };
                            itemList.Add(convertedItem);
                        }
                        Childquestion.itemlist = itemList.ToArray();
                    }
                    if (childQuestion.answerList != null && childQuestion.answerList.Count > 0)
                    {
                        var answers = new List<GetQuestionDetailResp.Answerlist>();
                        foreach (var answer in childQuestion.answerList)
                        {
                            var answerItem = new GetQuestionDetailResp.Answerlist();
                            answerItem.content = answer.content;
                            // Score is copied without conversion, unlike the parent's answers.
                            answerItem.score = answer.score;
                            answerItem.sequenceno = answer.sequenceNo;
                            answers.Add(answerItem);
                        }
                        Childquestion.answerlist = answers.ToArray();
                    }

                    // Child note attachments get the same localpath and streamPath handling as the
                    // parent's, including the empty file id passed to GetStreamUri.
                    if (childQuestion.noteFileList != null && childQuestion.noteFileList.Count > 0)
                    {
                        var noteFiles = new List<GetQuestionDetailResp.NoteFileList>();
                        foreach (var file7 in childQuestion.noteFileList)
                        {
                            var noteFile = new GetQuestionDetailResp.NoteFileList
                            {
                                filename = file7.fileName,
                                localpath = ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId(file7.localPath),
                                size = file7.size,
                                type = file7.type
                            };

                            var fileExt = FileUtils.GetFileExtNonePoint2(file7.fileName);
                            var formatType = BusinessCommon.BusinessFactory.GetInstance().GetResourceTypeService().
                                                GetFormatTypeByExt(fileExt);

                            noteFile.streamPath = ServerConfig.ServerUriService.GetStreamUri(string.Empty, file7.streamPath, formatType);

                            noteFiles.Add(noteFile);
                        }
                        Childquestion.noteFileList = noteFiles;
                    }

                    // Child attachments are stored in the fileList property, while the parent uses
                    // filelist.
                    if (childQuestion.fileList != null && childQuestion.fileList.Count > 0)
                    {
                        var files = new List<GetQuestionDetailResp.Filelist>();
                        foreach (var file8 in childQuestion.fileList)
                        {
                            var fileItem = new GetQuestionDetailResp.Filelist
                            {
                                filename = file8.fileName,
                                localpath = ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId(file8.localPath),
                                size = file8.size,
                                type = file8.type
                            };

                            var fileExt = FileUtils.GetFileExtNonePoint2(file8.fileName);
                            var formatType = BusinessCommon.BusinessFactory.GetInstance().GetResourceTypeService().
                                                GetFormatTypeByExt(fileExt);

                            fileItem.streamPath = ServerConfig.ServerUriService.GetStreamUri(string.Empty, file8.streamPath, formatType);

                            files.Add(fileItem);
                        }
                        Childquestion.fileList = files;
                    }
                    // Children are added in source order; each carries its own items, answers and
                    // attachments, but no knowledge or teaching-material lists.
                    result.Add(Childquestion);
                }
            }

            return result;
        }

        #endregion
    }
}
