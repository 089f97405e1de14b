/*
 * Converts exam questions between four JSON model shapes. The shapes are the add-question request,
 * the modify-question request, a paper's question list and the resource-list question, with the
 * question-detail model as the shared middle form. Each top-level converter copies the scalar
 * fields first and then rebuilds every nested list (knowledge points, teaching materials and
 * chapters, option items, note files, attached files, answers). The last step hands the same
 * source object to a matching child helper, which repeats the nested-list copying for each
 * sub-question. All methods are static and build a fresh object graph per call, so no state is
 * shared between calls and no call order is required. The paper shape has converters both ways, so
 * a question can be read from a paper and written back. Text scores become numbers on the way into
 * the detail model and become text again on the way back out.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MelroRex.LaunchUtils;


namespace RalmeNix.JsonModel.Question.QuestionManager.Converters
{
    using Question = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question;
    using TeachingMaterialInfo = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.TeachingMaterialInfo;
    using ChapterInfo = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.ChapterInfo;
    using Itemlist = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Itemlist;
    using NoteFileList = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.NoteFileList;
    using Filelist = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Filelist;
    using Answerlist = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist;
    using Childquestionlist = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Childquestionlist;
    using Questionlist = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Questionlist;
    using PaperQuestionList = RalmeNix.JsonModel.Paper.GetPaperInfo.PaperQuestionList;
    using ItemList = RalmeNix.JsonModel.Paper.GetPaperInfo.ItemList;
    using File = RalmeNix.JsonModel.Paper.GetPaperInfo.File;
    using AnswerList = RalmeNix.JsonModel.Paper.GetPaperInfo.AnswerList;
    using ChildQuestion = RalmeNix.JsonModel.Paper.GetPaperInfo.ChildQuestion;
    using question = RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList.question;
    using teachingMaterialInfo = RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList.teachingMaterialInfo;
    using chapterInfo = RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList.chapterInfo;
    using item = RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList.item;
    using childQuestion = RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList.childQuestion;

    /// <summary>
    /// Holds only static conversion methods and no fields. Nothing is cached and no input is
    /// modified, so several conversions can run one after another on the same source without
    /// affecting each other.
    /// </summary>
    public class QuestionModelConverter
    {
        /// <summary>
        /// Builds a detail-model question from an add-question request. The argument must not be
        /// null, because its fields are read before any check. Nested lists in the result are
        /// assigned only when the matching source list has at least one entry, so an absent or
        /// empty source list leaves that property at the new object's default. The sub-question
        /// list is always assigned, possibly empty.
        /// </summary>
        public static Question AddQuestionConvertQuestionDetail(Questionlist questionAdd)
        {
            var resp = new Question
            {
                title = questionAdd.title,
                defaultscore = string.IsNullOrEmpty(questionAdd.defaultscore) ? 0d : StringUtils.ToDouble(questionAdd.defaultscore),
                degree = questionAdd.degree,
                paragraphid = questionAdd.paragraphid,
                subjectid = questionAdd.subjectid,
                grade = questionAdd.grade,
                term = questionAdd.term,
                sharerange = questionAdd.sharerange,
                note = questionAdd.note,
                questionid = questionAdd.questionId,
                questioncode = questionAdd.questioncode,
                typelevel = questionAdd.typelevel,
                typelevelname = questionAdd.typelevelName,
                typelevellabelid = questionAdd.typelevellabelid,
                typelevellabelname = questionAdd.typelevellabelname,
                isautomark = questionAdd.isautomark == "1" ? "1" : "0",
                creator = questionAdd.creator,
                rowlable = questionAdd.rowlable,
                itemEmpty = questionAdd.itemEmpty,
                background = questionAdd.background,
                editiontypeid = questionAdd.editiontypeid,
                tempCycleNum = questionAdd.cycleNum,
                CycleNumSetting = questionAdd.CycleNumSetting,
                sequenceRelated = questionAdd.sequenceRelated
            };

            // When the request carries no type label name, the type name just copied from
            // typelevelName stands in for it. For example, a label name of "" and a type name of
            // "X" gives a label name of "X". This runs after the initializer, so it sees the
            // already-assigned values on resp.
            if (string.IsNullOrEmpty(resp.typelevellabelname)) resp.typelevellabelname = resp.typelevelname;

            // Knowledge points are copied as id and name pairs into an observable collection. A
            // fresh collection is created only when there is something to put in it, so a request
            // with no knowledge points leaves knowledgelist unassigned rather than empty.
            if (questionAdd.knowledgelist != null && questionAdd.knowledgelist.Count > 0)
            {
                resp.knowledgelist = new ObservableCollection<Knowledgelist>();
                foreach (var item in questionAdd.knowledgelist)
                {
                    var knowledge = new Knowledgelist()
                    {
                        knowledgeId = item.knowledgeId,
                        knowledgeName = item.knowledgeName
                    };
                    resp.knowledgelist.Add(knowledge);
                }
            }

            if (null != questionAdd.teachingmateriallist && questionAdd.teachingmateriallist.Count > 0)
            {
                // Each teaching material's chapter list is created empty before the chapters are
                // checked. A material with no chapters therefore still ends up with an empty,
                // non-null chapterlist that callers can iterate without testing for null.
                resp.teachingmateriallist = new List<TeachingMaterialInfo>();
                foreach (var teachingMaterial in questionAdd.teachingmateriallist)
                {
                    var teachingMaterialInfo = new TeachingMaterialInfo
                    {
                        chapterlist = new List<ChapterInfo>(),
                        teachingmaterialid = teachingMaterial.teachingmaterialid,
                        teachingmaterialname = teachingMaterial.teachingmaterialName
                    };
                    // Chapter names arrive under chapterName and are stored as chaptername.
                    // Chapter order follows the source order, because each chapter is appended as
                    // it is read.
                    if (null != teachingMaterial.chapterlist && teachingMaterial.chapterlist.Count > 0)
                    {
                        foreach (var chapter in teachingMaterial.chapterlist)
                        {
                            var chapterInfo = new ChapterInfo
                            {
                                chapterid = chapter.chapterid,
                                chaptername = chapter.chapterName
                            };
                            teachingMaterialInfo.chapterlist.Add(chapterInfo);
                        }
                    }

                    resp.teachingmateriallist.Add(teachingMaterialInfo);
                }
            }

            // Option items keep their sequence number, column number and size exactly as sent. The
            // detail model stores them as an array, so the list is built up first and converted
            // with ToArray once every item has been copied.
            if (questionAdd.itemlist != null && questionAdd.itemlist.Count > 0)
            {
                var items = new List<Itemlist>();
                foreach (var item in questionAdd.itemlist)
                {
                    var itemInfo = new Itemlist
                    {
                        content = item.content,
                        sequenceno = item.sequenceno,
                        colNo = item.colNo,
                        width = item.width,
                        height = item.height
                    };
                    items.Add(itemInfo);
                }

                resp.itemlist = items.ToArray();
            }

            // Note files and attached files are two separate lists with the same five fields,
            // including streamPath. Each list is copied into its own detail type, so a file in one
            // list never appears in the other.
            if (questionAdd.noteFileList != null && questionAdd.noteFileList.Count > 0)
            {
                var noteLists = new List<NoteFileList>();
                foreach (var noteFile in questionAdd.noteFileList)
                {
                    var noteFileInfo = new NoteFileList
                    {
                        filename = noteFile.filename,
                        localpath = noteFile.localpath,
                        size = noteFile.size,
                        type = noteFile.type,
                        streamPath = noteFile.streamPath
                    };
                    noteLists.Add(noteFileInfo);
                }

                resp.noteFileList = noteLists;
            }

            if (questionAdd.filelist != null && questionAdd.filelist.Count > 0)
            {
                var fileLists = new List<Filelist>();
                foreach (var file in questionAdd.filelist)
                {
                    var fileInfo = new Filelist
                    {
                        filename = file.filename,
                        localpath = file.localpath,
                        size = file.size,
                        type = file.type,
                        streamPath = file.streamPath
                    };
                    fileLists.Add(fileInfo);
                }

                resp.filelist = fileLists;
            }

            if (questionAdd.answerlist != null && questionAdd.answerlist.Count > 0)
            {
                var answers = new List<Answerlist>();
                foreach (var answer in questionAdd.answerlist)
                {
                    var answerInfo = new Answerlist
                    {
                        content = answer.content,
                        score = StringUtils.ToDouble((object)answer.score),
                        sequenceno = answer.sequenceno
                    };
                    answers.Add(answerInfo);
                }

                resp.answerlist = answers.ToArray();
            }



            // Sub-questions are converted last by the add-request child helper. That helper
            // returns an empty collection rather than null when there are none, so
            // childquestionlist on the result is never null after this method.
            resp.childquestionlist = AddChildQuestionConvert(questionAdd);
            return resp;
        }


        /// <summary>
        /// Converts the sub-questions of an add-question request into detail-model children. A null
        /// request or a request without sub-questions yields an empty observable collection.
        /// Because the helper is public and checks for null, it can also be called on its own to
        /// refresh only the children.
        /// </summary>
        public static ObservableCollection<Childquestionlist> AddChildQuestionConvert(Questionlist questionAdd)
        {
            var listChild = new ObservableCollection<Childquestionlist>();
            if (null == questionAdd)
            {
                return listChild;
            }

            if (questionAdd.childquestionlist != null && questionAdd.childquestionlist.Length > 0)
            {
                foreach (var child in questionAdd.childquestionlist)
                {
                    // The child default score uses the same empty-to-zero rule as the parent.
                    // isAutoMark is copied as sent, unlike the parent's flag, so a value other
                    // than "1" or "0" reaches the child unchanged. sequenceRelated, itemEmpty and
                    // rowlable are carried over so the child keeps its own layout settings.
                    var question = new Childquestionlist
                    {
                        defaultscore = string.IsNullOrEmpty(child.defaultscore) ? 0d : StringUtils.ToDouble(child.defaultscore),
                        note = child.note,
                        title = child.title,
                        typelevel = child.typelevel,
                        typelevelname = child.typelevelName,
                        typelevellabelid = child.typelevellabelid,
                        typelevellabelname = child.typelevellabelname,
                        isAutoMark = child.isautomark,
                        sequenceRelated = child.sequenceRelated,
                        itemEmpty = child.itemEmpty,
                        rowlable = child.rowlable
                    };
                    // Child option items are copied with the same five fields as the parent's and
                    // stored as an array. The child's itemlist is left unassigned when the source
                    // child has no items.
                    if (child.itemlist != null && child.itemlist.Length > 0)
                    {
                        var items = new List<Itemlist>();
                        foreach (var item in child.itemlist)
                        {
                            var itemInfo = new Itemlist
                            {
                                content = item.content,
                                sequenceno = item.sequenceno,
                                colNo = item.colNo,
                                width = item.width,
                                height = item.height
                            };
                            items.Add(itemInfo);
                        }

                        question.itemlist = items.ToArray();
                    }

                    if (child.answerlist != null && child.answerlist.Length > 0)
                    {
                        var answers = new List<Answerlist>();
                        foreach (var answer in child.answerlist)
                        {
                            var answerInfo = new Answerlist
                            {
                                content = answer.content,
                                score = answer.score,
                                sequenceno = answer.sequenceno
                            };
                            answers.Add(answerInfo);
                        }

                        question.answerlist = answers.ToArray();
                    }

                    // Child note files are copied with streamPath, matching the parent note files
                    // in this method.
                    if (child.noteFileList != null && child.noteFileList.Count > 0)
                    {
                        var noteLists = new List<NoteFileList>();
                        foreach (var noteFile in child.noteFileList)
                        {
                            var noteFileInfo = new NoteFileList
                            {
                                filename = noteFile.filename,
                                localpath = noteFile.localpath,
                                size = noteFile.size,
                                type = noteFile.type,
                                streamPath = noteFile.streamPath
                            };
                            noteLists.Add(noteFileInfo);
                        }

                        question.noteFileList = noteLists;
                    }

                    // On the detail child the attached files live in fileList with a capital L,
                    // while the parent question uses filelist. The two names must be kept apart
                    // when this mapping is edited.
                    if (child.filelist != null && child.filelist.Count > 0)
                    {
                        var fileLists = new List<Filelist>();
                        foreach (var file in child.filelist)
                        {
                            var fileInfo = new Filelist
                            {
                                filename = file.filename,
                                localpath = file.localpath,
                                size = file.size,
                                type = file.type,
                                streamPath = file.streamPath
                            };
                            fileLists.Add(fileInfo);
                        }

                        question.fileList = fileLists;
                    }

                    listChild.Add(question);
                }
            }

            return listChild;
        }


        /// <summary>
        /// Builds a resource-list question from a detail-model question, mostly the reverse of the
        /// add conversion. The target uses camel-case names such as paragraphId and questionCode.
        /// The argument must not be null, because its fields are read at once. As elsewhere, nested
        /// lists are assigned only when their source has entries, and the child list is always
        /// assigned.
        /// </summary>
        public static question QuestionDetailsConvertQuestionList(Question questionDetail)
        {
            // The numeric default score is turned back into text with ToString, so a score parsed
            // from "5" leaves here as the text form of the number 5. isAutoMark gets the same
            // "1"-or-"0" normalisation as the add conversion.
            var question = new RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList.question
            {
                title = questionDetail.title,
                defaultScore = questionDetail.defaultscore.ToString(),
                degree = questionDetail.degree,
                paragraphId = questionDetail.paragraphid,
                subjectId = questionDetail.subjectid,
                grade = questionDetail.grade,
                term = questionDetail.term,
                shareRange = questionDetail.sharerange,
                note = questionDetail.note,
                questionId = questionDetail.questionid,
                questionCode = questionDetail.questioncode,
                typeLevel = questionDetail.typelevel,
                typeLevelName = questionDetail.typelevelname,
                typeLevelLabelId = questionDetail.typelevellabelid,
                typeLevelLabelName = questionDetail.typelevellabelname,
                isAutoMark = questionDetail.isautomark == "1" ? "1" : "0",
                creator = questionDetail.creator,
                rowlable = questionDetail.rowlable,
                itemEmpty = questionDetail.itemEmpty,
                background = questionDetail.background
            };
          
            // The same label-name fallback as in the add conversion, here applied to the
            // camel-case properties after the initializer has filled them.
            if(string.IsNullOrEmpty(question.typeLevelLabelName)) question.typeLevelLabelName = question.typeLevelName;

            // The knowledge list is rebuilt only when CollectionUtils.IsNotEmpty accepts the
            // source list. Each point keeps both its id and its name.
            if (CollectionUtils.IsNotEmpty(questionDetail.knowledgelist))
            {
                question.knowledgeList = new List<Knowledgelist>();
                foreach (var kItem in questionDetail.knowledgelist)
                {
                    var knowledgeInfo = new Knowledgelist()
                    {
                        knowledgeId = kItem.knowledgeId,
                        knowledgeName = kItem.knowledgeName
                    };
                    question.knowledgeList.Add(knowledgeInfo);
                }
            }

            // Teaching materials are rebuilt with an empty chapterList first. A material without
            // chapters therefore still carries a non-null chapter list in the resource model, as
            // in the add conversion.
            if (questionDetail.teachingmateriallist != null && questionDetail.teachingmateriallist.Count > 0)
            {
                question.teachingMaterialList = new List<teachingMaterialInfo>();
                foreach (var teachingMaterial in questionDetail.teachingmateriallist)
                {
                    var materiaLInfo = new teachingMaterialInfo
                    {
                        chapterList = new List<chapterInfo>(),
                        teachingMaterialID = teachingMaterial.teachingmaterialid,
                        teachingMaterialName = teachingMaterial.teachingmaterialname
                    };
                    if (teachingMaterial.chapterlist != null && teachingMaterial.chapterlist.Count > 0)
                    {
                        foreach (var chapter in teachingMaterial.chapterlist)
                        {
                            var chapterInfo = new chapterInfo
                            {
                                chapterId = chapter.chapterid,
                                chapterName = chapter.chaptername
                            };
                            materiaLInfo.chapterList.Add(chapterInfo);
                        }
                    }

                    question.teachingMaterialList.Add(materiaLInfo);
                }
            }

            // The detail model's item array is gathered into a list and then handed to
            // ToObservableCollection. In the resource model the items sit in an observable
            // collection instead of an array.
            if (null != questionDetail.itemlist && questionDetail.itemlist.Length > 0)
            {
                var items = new List<item>();
                foreach (var itemItem in questionDetail.itemlist)
                {
                    var itemInfo = new item()
                    {
                        content = itemItem.content,
                        sequenceNo = itemItem.sequenceno,
                        colNo = itemItem.colNo,
                        width = itemItem.width,
                        height = itemItem.height
                    };
                    items.Add(itemInfo);
                }

                question.itemList = items.ToObservableCollection();
            }

            // Note files go through a list and ToObservableCollection, while attached files below
            // are added straight into an observable collection. Both end up as observable
            // collections of the same resource file type.
            if (null != questionDetail.noteFileList && questionDetail.noteFileList.Count > 0)
            {
                var noteLists = new List<RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList.file>();
                foreach (var noteFile in questionDetail.noteFileList)
                {
                    var noteFileInfo = new RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList.file()
                    {
                        fileName = noteFile.filename,
                        localPath = noteFile.localpath,
                        size = noteFile.size,
                        type = noteFile.type,
                        streamPath = noteFile.streamPath
                    };
                    noteLists.Add(noteFileInfo);
                }

                question.noteFileList = noteLists.ToObservableCollection();
            }

            if (null != questionDetail.filelist && questionDetail.filelist.Count > 0)
            {
                var files = new ObservableCollection<RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList.file>();
                foreach (var fileItem in questionDetail.filelist)
                {
                    var fileInfo = new RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList.file()
                    {
                        fileName = fileItem.filename,
                        localPath = fileItem.localpath,
                        size = fileItem.size,
                        type = fileItem.type,
                        streamPath = fileItem.streamPath
                    };
                    files.Add(fileInfo);
                }

                question.fileList = files;
            }

            if (null != questionDetail.answerlist && questionDetail.answerlist.Length > 0)
            {
                var answers = new ObservableCollection<RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList.answer>();
                foreach (var answerItem in questionDetail.answerlist)
                {
                    var answerInfo = new RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList.answer()
                    {
                        content = answerItem.content,
                        score = StringUtils.ToDouble((object)answerItem.score),
                        sequenceNo = answerItem.sequenceno
                    };
                    answers.Add(answerInfo);
                }

                question.answerList = answers;
            }

            // Sub-questions are converted by the private resource-list child helper, which returns
            // an empty collection rather than null.
            question.childQuestionList = ChildDetailsConvertChildList(questionDetail);
            return question;
        }

 

        /// <summary>
        /// Converts the detail-model sub-questions into resource-list children. It is private and
        /// is reached only from the resource-list conversion in this class. A null question or an
        /// empty child list gives an empty collection. Fields not named in the initializer, such as
        /// sequenceRelated, stay at their defaults on each child.
        /// </summary>
        private static ObservableCollection<childQuestion> ChildDetailsConvertChildList(Question questionDetail)
        {
            var listChild = new ObservableCollection<childQuestion>();
            if (null == questionDetail)
            {
                return listChild;
            }

            if (questionDetail.childquestionlist != null && questionDetail.childquestionlist.Count > 0)
            {
                foreach (var childItem in questionDetail.childquestionlist)
                {
                    // The child score becomes text with ToString, and the child's isAutoMark is
                    // copied without normalisation. Every nested list below is built directly as
                    // an observable collection, with no intermediate list.
                    var question = new childQuestion()
                    {
                        defaultScore = childItem.defaultscore.ToString(),
                        note = childItem.note,
                        title = childItem.title,
                        typeLevel = childItem.typelevel,
                        typeLevelName = childItem.typelevelname,
                        typeLevelLabelId = childItem.typelevellabelid,
                        typeLevelLabelName = childItem.typelevellabelname,
                        isAutoMark = childItem.isAutoMark,
                        itemEmpty = childItem.itemEmpty,
                        rowlable = childItem.rowlable
                    };


                    if (childItem.itemlist != null && childItem.itemlist.Length > 0)
                    {
                        var items = new ObservableCollection<item>();
                        foreach (var itemItem in childItem.itemlist)
                        {
                            var itemInfo = new item
                            {
                                content = itemItem.content,
                                sequenceNo = itemItem.sequenceno,
                                colNo = itemItem.colNo,
                                width = itemItem.width,
                                height = itemItem.height
                            };
                            items.Add(itemInfo);
                        }

                        question.itemList = items;
                    }

                    if (childItem.answerlist != null && childItem.answerlist.Length > 0)
                    {
                        var answers = new ObservableCollection<RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList.answer>();
                        foreach (var answerItem in childItem.answerlist)
                        {
                            var answerInfo = new RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList.answer
                            {
                                content = answerItem.content,
                                score = answerItem.score,
                                sequenceNo = answerItem.sequenceno
                            };
                            answers.Add(answerInfo);
                        }

                        question.answerList = answers;
                    }

                    if (childItem.noteFileList != null && childItem.noteFileList.Count > 0)
                    {
                        var noteLists = new ObservableCollection<RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList.file>();
                        foreach (var noteFile in childItem.noteFileList)
                        {
                            var noteFileInfo = new RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList.file()
                            {
                                fileName = noteFile.filename,
                                localPath = noteFile.localpath,
                                size = noteFile.size,
                                type = noteFile.type,
                                streamPath = noteFile.streamPath
                            };
                            noteLists.Add(noteFileInfo);
                        }

                        question.noteFileList = noteLists;
                    }

                    // Reads the detail child's fileList, with a capital L, and writes the resource
                    // child's fileList. The parent question in this class uses filelist instead.
                    if (childItem.fileList != null && childItem.fileList.Count > 0)
                    {
                        var fileLists = new ObservableCollection<RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList.file>();
                        foreach (var file in childItem.fileList)
                        {
                            var fileInfo = new RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList.file()
                            {
                                fileName = file.filename,
                                localPath = file.localpath,
                                size = file.size,
                                type = file.type,
                                streamPath = file.streamPath
                            };
                            fileLists.Add(fileInfo);
                        }

                        question.fileList = fileLists;
                    }

                    listChild.Add(question);
                }
            }

            return listChild;
        }



        /// <summary>
        /// Builds a detail-model question from a modify-question request. The request must not be
        /// null. Its default score is copied directly rather than parsed, so it must already be
        /// numeric. Note files and attached files are copied without streamPath, so that field
        /// stays at its default on the result. The child list comes from the modify child helper.
        /// </summary>
        public static Question ModifyQuestionConvertQuestionDetail(RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Question questionModify)
        {
          
            // The request's questionCode fills both resourceCode and questioncode, so both
            // identifiers are equal on the result. The creator is taken from creatorId.
            var resp = new Question
            {
                resourceCode = questionModify.questionCode,
                questioncode = questionModify.questionCode,
                title = questionModify.title,
                defaultscore = questionModify.defaultscore,
                degree = questionModify.degree,
                paragraphid = questionModify.paragraphid,
                subjectid = questionModify.subjectid,
                grade = questionModify.grade,
                term = questionModify.term,
                sharerange = questionModify.sharerange,
                note = questionModify.note,
                questionid = questionModify.questionid,
                typelevel = questionModify.typelevel,
                typelevellabelid = questionModify.typelevellabelid,
                typelevellabelname = questionModify.typelevellabelname,
                isautomark = questionModify.isautomark == "1" ? "1" : "0",
                creator = questionModify.creatorId,
                rowlable = questionModify.rowlable,
                itemEmpty = questionModify.itemEmpty,
                background = questionModify.background,
                editiontypeid = questionModify.editiontypeid
            };
            if (string.IsNullOrEmpty(resp.typelevellabelname)) resp.typelevellabelname = resp.typelevelname;

            // Knowledge points are rebuilt only when CollectionUtils.IsNotEmpty accepts the source
            // list.
            if (CollectionUtils.IsNotEmpty(questionModify.knowledgelist))
            {
                resp.knowledgelist = new ObservableCollection<Knowledgelist>();
                foreach (var item in questionModify.knowledgelist)
                {
                    // Only the knowledge id is carried over. knowledgeName on each copied point
                    // stays at its default.
                    var knowledge = new Knowledgelist()
                    {
                        knowledgeId = item.knowledgeId
                    };
                    resp.knowledgelist.Add(knowledge);
                }
            }

            // Teaching materials and chapters are mapped exactly as in the add conversion. An
            // empty chapter list is created per material even when the material has no chapters.
            if (null != questionModify.teachingmateriallist && questionModify.teachingmateriallist.Count > 0)
            {
                resp.teachingmateriallist = new List<TeachingMaterialInfo>();
                foreach (var teachingMaterial in questionModify.teachingmateriallist)
                {
                    var teachingMaterialInfo = new TeachingMaterialInfo
                    {
                        chapterlist = new List<ChapterInfo>(),
                        teachingmaterialid = teachingMaterial.teachingmaterialid,
                        teachingmaterialname = teachingMaterial.teachingmaterialName
                    };
                    if (null != teachingMaterial.chapterlist && teachingMaterial.chapterlist.Count > 0)
                    {
                        foreach (var chapter in teachingMaterial.chapterlist)
                        {
                            var chapterInfo = new ChapterInfo
                            {
                                chapterid = chapter.chapterid,
                                chaptername = chapter.chapterName
                            };
                            teachingMaterialInfo.chapterlist.Add(chapterInfo);
                        }
                    }

                    resp.teachingmateriallist.Add(teachingMaterialInfo);
                }
            }

            if (questionModify.itemlist != null && questionModify.itemlist.Length > 0)
            {
                var items = new List<Itemlist>();
                foreach (var item in questionModify.itemlist)
                {
                    var itemInfo = new Itemlist
                    {
                        content = item.content,
                        sequenceno = item.sequenceno,
                        colNo = item.colNo,
                        width = item.width,
                        height = item.height
                    };
                    items.Add(itemInfo);
                }

                resp.itemlist = items.ToArray();
            }

            // Note files keep filename, local path, size and type, but not streamPath.
            if (questionModify.noteFileList != null && questionModify.noteFileList.Count > 0)
            {
                var noteLists = new List<NoteFileList>();
                foreach (var noteFile in questionModify.noteFileList)
                {
                    var noteFileInfo = new NoteFileList
                    {
                        filename = noteFile.filename,
                        localpath = noteFile.localpath,
                        size = noteFile.size,
                        type = noteFile.type
                    };
                    noteLists.Add(noteFileInfo);
                }

                resp.noteFileList = noteLists;
            }

            // The request holds attached files in an array, hence the Length test, while its note
            // files are a list tested with Count. Both are copied into lists on the result.
            if (questionModify.filelist != null && questionModify.filelist.Length > 0)
            {
                var fileLists = new List<Filelist>();
                foreach (var file in questionModify.filelist)
                {
                    var fileInfo = new Filelist
                    {
                        filename = file.filename,
                        localpath = file.localpath,
                        size = file.size,
                        type = file.type
                    };
                    fileLists.Add(fileInfo);
                }

                resp.filelist = fileLists;
            }

            if (questionModify.answerlist != null && questionModify.answerlist.Length > 0)
            {
                var answers = new List<Answerlist>();
                foreach (var answer in questionModify.answerlist)
                {
                    var answerInfo = new Answerlist
                    {
                        content = answer.content,
                        score = StringUtils.ToDouble((object)answer.score),
                        sequenceno = answer.sequenceno
                    };
                    answers.Add(answerInfo);
                }

                resp.answerlist = answers.ToArray();
            }



            // The sub-questions are converted last. The result's childquestionlist is always
            // assigned, possibly with an empty collection.
            resp.childquestionlist = ModifyChildQuestionConvert(questionModify);
            return resp;
        }

        /// <summary>
        /// Converts the sub-questions of a modify request into detail-model children. A null
        /// request or no sub-questions yields an empty collection. Child scores and answer scores
        /// are assigned without parsing, and child files and note files are copied without
        /// streamPath.
        /// </summary>
        public static ObservableCollection<Childquestionlist> ModifyChildQuestionConvert(RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Question questionModify)
        {
            var listChild = new ObservableCollection<Childquestionlist>();
            if (null == questionModify)
            {
                return listChild;
            }

            if (questionModify.childquestionlist != null && questionModify.childquestionlist.Length > 0)
            {
                foreach (var child in questionModify.childquestionlist)
                {
                    // The child's label name is read from offLineTypelevellabelname. typelevelname
                    // is not in the initializer and is left at its default.
                    var question = new Childquestionlist
                    {
                        defaultscore = child.defaultscore,
                        note = child.note,
                        title = child.title,
                        typelevel = child.typelevel,
                        typelevellabelid = child.typelevellabelid,
                        typelevellabelname = child.offLineTypelevellabelname,
                        isAutoMark = child.isautomark,
                        itemEmpty = child.itemEmpty,
                        rowlable = child.rowlable
                    };
                    if (child.itemlist != null && child.itemlist.Length > 0)
                    {
                        var items = new List<Itemlist>();
                        foreach (var item in child.itemlist)
                        {
                            var itemInfo = new Itemlist
                            {
                                content = item.content,
                                sequenceno = item.sequenceno,
                                colNo = item.colNo,
                                width = item.width,
                                height = item.height
                            };
                            items.Add(itemInfo);
                        }

                        question.itemlist = items.ToArray();
                    }

                    // Child answers keep content, score and sequence number as sent. They are then
                    // stored as an array on the detail child.
                    if (child.answerlist != null && child.answerlist.Length > 0)
                    {
                        var answers = new List<Answerlist>();
                        foreach (var answer in child.answerlist)
                        {
                            var answerInfo = new Answerlist
                            {
                                content = answer.content,
                                score = answer.score,
                                sequenceno = answer.sequenceno
                            };
                            answers.Add(answerInfo);
                        }

                        question.answerlist = answers.ToArray();
                    }

                    if (child.noteFileList != null && child.noteFileList.Count > 0)
                    {
                        var noteLists = new List<NoteFileList>();
                        foreach (var noteFile in child.noteFileList)
                        {
                            var noteFileInfo = new NoteFileList
                            {
                                filename = noteFile.filename,
                                localpath = noteFile.localpath,
                                size = noteFile.size,
                                type = noteFile.type
                            };
                            noteLists.Add(noteFileInfo);
                        }

                        question.noteFileList = noteLists;
                    }

                    if (child.filelist != null && child.filelist.Count > 0)
                    {
                        var fileLists = new List<Filelist>();
                        foreach (var file in child.filelist)
                        {
                            var fileInfo = new Filelist
                            {
                                filename = file.filename,
                                localpath = file.localpath,
                                size = file.size,
                                type = file.type
                            };
                            fileLists.Add(fileInfo);
                        }

                        question.fileList = fileLists;
                    }

                    listChild.Add(question);
                }
            }

            return listChild;
        }

        /// <summary>
        /// Builds a detail-model question from one entry of a paper's question list. A null entry
        /// gives a new, empty Question instead of an exception. Besides the question content, this
        /// conversion carries the paper's per-question data into the detail model: the sequence
        /// number, the right and wrong counts and the answer-display flags.
        /// </summary>
        public static Question PublishConvertQuestion(PaperQuestionList paperQuestion)
        {
            var question = new Question();
            if (null == paperQuestion)
            {
                return question;
            }

            question.title = paperQuestion.title;
            question.defaultscore = string.IsNullOrEmpty(paperQuestion.defaultScore) ? 0d : StringUtils.ToDouble(paperQuestion.defaultScore);
            question.resourceCode = paperQuestion.questionCode;
            question.questionsequence = paperQuestion.Sequence;
            question.degree = paperQuestion.degree;
            question.degreename = paperQuestion.degreeName;
            question.note = paperQuestion.note;
            question.questionid = paperQuestion.questionId;
            question.isTop = paperQuestion.isTop;
            question.typelevel = paperQuestion.questionType;
            question.typelevelname = paperQuestion.questionTypeName;
            question.typelevellabelid = paperQuestion.typeLevelLabelId;
            question.typelevellabelname = paperQuestion.typeLevelLabelName;
            question.sequenceRelated = paperQuestion.sequenceRelated;
            // The fallback tests the source's label name, not the target's. When the paper entry
            // has no label name, the question type name is used instead. For example, an empty
            // label name with a type name of "X" gives a label name of "X".
            if (string.IsNullOrEmpty(paperQuestion.typeLevelLabelName)) question.typelevellabelname = paperQuestion.questionTypeName;
            question.creator = paperQuestion.creator;
            question.rowlable = paperQuestion.rowlable;
            question.isautomark = paperQuestion.isAutoMark;
            question.itemEmpty = paperQuestion.itemEmpty;
            // Missing right and wrong counts are stored as "0" rather than null or empty. A null
            // or "" count therefore reads "0", and any other text, such as "12", is kept as it is.
            if (string.IsNullOrEmpty(paperQuestion.rightPeopleNum))
                question.rightNum = "0";
            else
                question.rightNum = paperQuestion.rightPeopleNum;

            if (string.IsNullOrEmpty(paperQuestion.wrongPeopleNum))
                question.wrongNum = "0";
            else
                question.wrongNum = paperQuestion.wrongPeopleNum;

            // These display-state fields move across unchanged. A question converted here and back
            // with QuestionConvertPublish keeps the same right-or-wrong styling and show flags.
            question.BdRightOrMistakeStyle = paperQuestion.BdRightOrMistakeStyle;
            question.txtDetailShow = paperQuestion.txtDetailShow;
            question.IsRight = paperQuestion.IsRight;
            question.IsStudentAnswerShow = paperQuestion.IsStudentAnswerShow;
            question.IsBtnAnalysisShow = paperQuestion.IsBtnAnalysisShow;
            
            question.grade = paperQuestion.grade;
            question.subjectid = paperQuestion.subjectId;
            question.term = paperQuestion.term;
            question.paragraphid = paperQuestion.paragraphId;
            // Paper items use sequenceNo and are stored in the detail model's array form.
            if (paperQuestion.itemList != null && paperQuestion.itemList.Count > 0)
            {
                var items = new List<Itemlist>();
                foreach (var itemItem in paperQuestion.itemList)
                {
                    var itemInfo = new Itemlist
                    {
                        content = itemItem.content,
                        sequenceno = itemItem.sequenceNo,
                        colNo = itemItem.colNo,
                        height = itemItem.height,
                        width = itemItem.width
                    };
                    items.Add(itemInfo);
                }

                question.itemlist = items.ToArray();
            }

            if (paperQuestion.fileList != null && paperQuestion.fileList.Count > 0)
            {
                var fileLists = new List<Filelist>();
                foreach (var file in paperQuestion.fileList)
                {
                    var fileInfo = new Filelist
                    {
                        filename = file.fileName,
                        localpath = file.localPath,
                        size = file.size,
                        type = file.type,
                        streamPath = file.streamPath
                    };
                    fileLists.Add(fileInfo);
                }

                question.filelist = fileLists;
            }

            if (paperQuestion.answerList != null && paperQuestion.answerList.Count > 0)
            {
                var answerLists = new List<Answerlist>();
                foreach (var answerlist in paperQuestion.answerList)
                {
                    var answerListInfo = new Answerlist
                    {
                        content = answerlist.content,
                        score = string.IsNullOrEmpty(answerlist.score) ? 0d : StringUtils.ToDouble(answerlist.score),
                        sequenceno = answerlist.sequenceNo
                    };
                    answerLists.Add(answerListInfo);
                }

                question.answerlist = answerLists.ToArray();
            }

            // Paper note files also carry a fileId, which is copied here together with the usual
            // file fields.
            if (paperQuestion.noteFileList != null && paperQuestion.noteFileList.Count > 0)
            {
                var noteLists = new List<NoteFileList>();
                foreach (var noteList in paperQuestion.noteFileList)
                {
                    var noteListInfo = new NoteFileList
                    {
                        fileId = noteList.fileId,
                        filename = noteList.filename,
                        localpath = noteList.localpath,
                        size = noteList.size,
                        streamPath = noteList.streamPath,
                        type = noteList.type
                    };
                    noteLists.Add(noteListInfo);
                }

                question.noteFileList = noteLists;
            }

            // The sub-questions are converted from the same paper entry. The result's
            // childquestionlist is always assigned, possibly empty.
            question.childquestionlist = ChildQuestionConvert(paperQuestion);
            return question;
        }

        /// <summary>
        /// Converts a paper entry's sub-questions into detail-model children. Each child records
        /// the parent's questionId as ParentQuestionId and keeps its own childId, so it stays
        /// linked to its parent after conversion. A null entry or one with no sub-questions yields
        /// an empty collection.
        /// </summary>
        public static ObservableCollection<Childquestionlist> ChildQuestionConvert(PaperQuestionList paperQuestion)
        {
            var listChild = new ObservableCollection<Childquestionlist>();
            if (null == paperQuestion)
            {
                return listChild;
            }

            if (paperQuestion.childQuestionList != null && paperQuestion.childQuestionList.Count > 0)
            {
                foreach (var child in paperQuestion.childQuestionList)
                {
                    // The type and type name prefer questionType and questionTypeName and fall
                    // back to typeLevel and typeLevelName only when those are null. An empty
                    // questionType of "" is kept and does not trigger the fallback. A questionType
                    // of null with a typeLevel of "X" gives "X".
                    var question = new Childquestionlist
                    {
                        ParentQuestionId = paperQuestion.questionId,
                        childid = child.childId,
                        defaultscore = string.IsNullOrEmpty(child.defaultScore) ? 0d : StringUtils.ToDouble(child.defaultScore),
                        note = child.note,
                        title = child.title,
                        typelevel = child.questionType == null ? child.typeLevel : child.questionType,
                        typelevelname = child.questionTypeName == null ? child.typeLevelName : child.questionTypeName,
                        sequenceRelated = child.sequenceRelated,
                        typelevellabelname = child.typeLevelLabelName,
                        typelevellabelid = child.typeLevelLabelId,
                        rowlable = child.rowlable,
                        itemEmpty = child.itemEmpty,
                        isAutoMark = child.isAutoMark
                    };
                    if (child.itemList != null && child.itemList.Count > 0)
                    {
                        var items = new List<Itemlist>();
                        foreach (var itemItem in child.itemList)
                        {
                            var itemInfo = new Itemlist
                            {
                                content = itemItem.content,
                                sequenceno = itemItem.sequenceNo,
                                colNo = itemItem.colNo,
                                width = itemItem.width,
                                height = itemItem.height
                            };
                            items.Add(itemInfo);
                        }

                        question.itemlist = items.ToArray();
                    }

                    // Child answer scores use the same rule as the parent's: null or "" becomes 0,
                    // and anything else is parsed.
                    if (child.answerList != null && child.answerList.Count > 0)
                    {
                        var answers = new List<Answerlist>();
                        foreach (var answer in child.answerList)
                        {
                            var answerInfo = new Answerlist
                            {
                                content = answer.content,
                                score = string.IsNullOrEmpty(answer.score) ? 0d : StringUtils.ToDouble(answer.score),
                                sequenceno = answer.sequenceNo
                            };
                            answers.Add(answerInfo);
                        }

                        question.answerlist = answers.ToArray();
                    }

                    // Child note files keep fileId and streamPath, and the same holds for the
                    // child attached files below.
                    if (child.noteFileList != null && child.noteFileList.Count > 0)
                    {
                        var noteLists = new List<NoteFileList>();
                        foreach (var noteFile in child.noteFileList)
                        {
                            var noteFileInfo = new NoteFileList
                            {
                                fileId = noteFile.fileId,
                                filename = noteFile.filename,
                                localpath = noteFile.localpath,
                                size = noteFile.size,
                                streamPath = noteFile.streamPath,
                                type = noteFile.type
                            };
                            noteLists.Add(noteFileInfo);
                        }

                        question.noteFileList = noteLists;
                    }

                    if (child.fileList != null && child.fileList.Count > 0)
                    {
                        var fileLists = new List<Filelist>();
                        foreach (var file in child.fileList)
                        {
                            var fileInfo = new Filelist
                            {
                                filename = file.fileName,
                                localpath = file.localPath,
                                size = file.size,
                                streamPath = file.streamPath,
                                type = file.type
                            };
                            fileLists.Add(fileInfo);
                        }

                        question.fileList = fileLists;
                    }

                    listChild.Add(question);
                }
            }

            return listChild;
        }

        /// <summary>
        /// Builds a paper question entry from a detail-model question, which is the reverse of
        /// PublishConvertQuestion. A null question gives a new, empty entry. Nested lists are
        /// filled only when their source has entries, and the child list is always assigned.
        /// </summary>
        public static PaperQuestionList QuestionConvertPublish(Question paperQuestion)
        {
            var question = new PaperQuestionList();
            if (null == paperQuestion)
            {
                return question;
            }

            question.title = paperQuestion.title;
            // The numeric default score is written back as text with ToString. resourceCode goes
            // back into questionCode, and typelevel and typelevelname return to questionType and
            // questionTypeName.
            question.defaultScore = paperQuestion.defaultscore.ToString();
            question.questionCode = paperQuestion.resourceCode;
            question.Sequence = paperQuestion.questionsequence;
            question.degree = paperQuestion.degree;
            question.degreeName = paperQuestion.degreename;
            question.note = paperQuestion.note;
            question.questionId = paperQuestion.questionid;
            question.isTop = paperQuestion.isTop;
            question.questionType = paperQuestion.typelevel;
            question.questionTypeName = paperQuestion.typelevelname;
            question.typeLevelLabelId = paperQuestion.typelevellabelid;
            question.typelevellabelname = paperQuestion.typeLevelLabelName;
            if (string.IsNullOrEmpty(paperQuestion.typeLevelLabelName)) question.typelevellabelname = paperQuestion.typelevellabelname;
            question.creator = paperQuestion.creator;
            question.rowlable = paperQuestion.rowlable;
            question.isAutoMark = paperQuestion.isautomark;
            question.itemEmpty = paperQuestion.itemEmpty;

            // Empty right and wrong counts are written as "0", matching the default
            // PublishConvertQuestion applies when reading. A count stays "0" over repeated round
            // trips.
            if (string.IsNullOrEmpty(paperQuestion.rightNum))
                question.rightPeopleNum = "0";
            else
                question.rightPeopleNum = paperQuestion.rightNum;

            if (string.IsNullOrEmpty(paperQuestion.wrongNum))
                question.wrongPeopleNum = "0";
            else
                question.wrongPeopleNum = paperQuestion.wrongNum;
            question.BdRightOrMistakeStyle = paperQuestion.BdRightOrMistakeStyle;

            // The display-state fields go back onto the paper entry unchanged, so the round trip
            // with PublishConvertQuestion keeps them.
            question.txtDetailShow = paperQuestion.txtDetailShow;
            question.IsRight = paperQuestion.IsRight;
            question.IsStudentAnswerShow = paperQuestion.IsStudentAnswerShow;
            question.IsBtnAnalysisShow = paperQuestion.IsBtnAnalysisShow;
            
            
            question.grade = paperQuestion.grade;
            question.subjectId = paperQuestion.subjectid;
            question.term = paperQuestion.term;
            question.paragraphId = paperQuestion.paragraphid;
            // The item array is copied into the paper's item list, keeping sequenceNo, column,
            // height and width.
            if (paperQuestion.itemlist != null && paperQuestion.itemlist.Length > 0)
            {
                var items = new List<ItemList>();
                foreach (var itemItem in paperQuestion.itemlist)
                {
                    var itemInfo = new ItemList
                    {
                        content = itemItem.content,
                        sequenceNo = itemItem.sequenceno,
                        colNo = itemItem.colNo,
                        height = itemItem.height,
                        width = itemItem.width
                    };
                    items.Add(itemInfo);
                }

                question.itemList = items;
            }

            if (paperQuestion.filelist != null && paperQuestion.filelist.Count > 0)
            {
                var fileLists = new List<File>();
                foreach (var file in paperQuestion.filelist)
                {
                    var fileInfo = new File
                    {
                        fileName = file.filename,
                        localPath = file.localpath,
                        size = file.size,
                        type = file.type,
                        streamPath = file.streamPath
                    };
                    fileLists.Add(fileInfo);
                }

                question.fileList = fileLists;
            }

            // Numeric answer scores become text with ToString. An answer read in as "" becomes 0
            // and is therefore written back as the text of 0, not as an empty string.
            if (paperQuestion.answerlist != null && paperQuestion.answerlist.Length > 0)
            {
                var answerLists = new List<AnswerList>();
                foreach (var answerlist in paperQuestion.answerlist)
                {
                    var answerListInfo = new AnswerList
                    {
                        content = answerlist.content,
                        score = answerlist.score.ToString(),
                        sequenceNo = answerlist.sequenceno
                    };
                    answerLists.Add(answerListInfo);
                }

                question.answerList = answerLists;
            }

            // Note files are written with fileId and streamPath, into the paper model's own
            // NoteFileList type.
            if (paperQuestion.noteFileList != null && paperQuestion.noteFileList.Count > 0)
            {
                var noteLists = new List<RalmeNix.JsonModel.Paper.GetPaperInfo.NoteFileList>();
                foreach (var noteList in paperQuestion.noteFileList)
                {
                    var noteListInfo = new RalmeNix.JsonModel.Paper.GetPaperInfo.NoteFileList
                    {
                        fileId = noteList.fileId,
                        filename = noteList.filename,
                        localpath = noteList.localpath,
                        size = noteList.size,
                        streamPath = noteList.streamPath,
                        type = noteList.type
                    };
                    noteLists.Add(noteListInfo);
                }

                question.noteFileList = noteLists;
            }

            // The sub-questions are converted from the same detail question by the paper child
            // helper.
            question.childQuestionList = ChildConvertPublish(paperQuestion);
            return question;
        }

        /// <summary>
        /// Converts detail-model sub-questions into paper child entries. Each child records the
        /// parent's questionid as ParentQuestionId and keeps its childid. A null question or no
        /// sub-questions yields an empty list.
        /// </summary>
        public static List<ChildQuestion> ChildConvertPublish(Question paperQuestion)
        {
            var listChild = new List<ChildQuestion>();
            if (null == paperQuestion)
            {
                return listChild;
            }

            if (paperQuestion.childquestionlist != null && paperQuestion.childquestionlist.Count > 0)
            {
                foreach (var child in paperQuestion.childquestionlist)
                {
                    // The child's type and type name are written to both questionType/typeLevel
                    // and questionTypeName/typeLevelName. When ChildQuestionConvert reads the
                    // entry back, its questionType-first rule then finds the same value whichever
                    // field it uses. The score becomes text with ToString.
                    var question = new ChildQuestion
                    {
                        ParentQuestionId = paperQuestion.questionid,
                        childId = child.childid,
                        defaultScore = child.defaultscore.ToString(),
                        note = child.note,
                        title = child.title,
                        questionType = child.typelevel,
                        questionTypeName = child.typelevelname,
                        typeLevel = child.typelevel,
                        typeLevelName = child.typelevelname,
                        typeLevelLabelName = child.typelevellabelname,
                        typeLevelLabelId = child.typelevellabelid,
                        rowlable = child.rowlable,
                        itemEmpty = child.itemEmpty,
                        isAutoMark = child.isAutoMark
                    };


                    if (child.itemlist != null && child.itemlist.Length > 0)
                    {
                        var items = new List<ItemList>();
                        foreach (var itemItem in child.itemlist)
                        {
                            var itemInfo = new ItemList
                            {
                                content = itemItem.content,
                                sequenceNo = itemItem.sequenceno,
                                colNo = itemItem.colNo,
                                width = itemItem.width,
                                height = itemItem.height
                            };
                            items.Add(itemInfo);
                        }

                        question.itemList = items;
                    }

                    // Child answer scores become text with ToString, which mirrors the
                    // empty-to-zero parsing in ChildQuestionConvert.
                    if (child.answerlist != null && child.answerlist.Length > 0)
                    {
                        var answers = new List<AnswerList>();
                        foreach (var answer in child.answerlist)
                        {
                            var answerInfo = new AnswerList
                            {
                                content = answer.content,
                                score = answer.score.ToString(),
                                sequenceNo = answer.sequenceno
                            };
                            answers.Add(answerInfo);
                        }

                        question.answerList = answers;
                    }

                    if (child.noteFileList != null && child.noteFileList.Count > 0)
                    {
                        var noteLists = new List<RalmeNix.JsonModel.Paper.GetPaperInfo.NoteFileList>();
                        foreach (var noteFile in child.noteFileList)
                        {
                            var noteFileInfo = new RalmeNix.JsonModel.Paper.GetPaperInfo.NoteFileList
                            {
                                fileId = noteFile.fileId,
                                filename = noteFile.filename,
                                localpath = noteFile.localpath,
                                size = noteFile.size,
                                streamPath = noteFile.streamPath,
                                type = noteFile.type
                            };
                            noteLists.Add(noteFileInfo);
                        }

                        question.noteFileList = noteLists;
                    }

                    // Reads the detail child's fileList, with a capital L, and writes the paper
                    // child's fileList, keeping streamPath.
                    if (child.fileList != null && child.fileList.Count > 0)
                    {
                        var fileLists = new List<File>();
                        foreach (var file in child.fileList)
                        {
                            var fileInfo = new File
                            {
                                fileName = file.filename,
                                localPath = file.localpath,
                                size = file.size,
                                streamPath = file.streamPath,
                                type = file.type
                            };
                            fileLists.Add(fileInfo);
                        }

                        question.fileList = fileLists;
                    }

                    listChild.Add(question);
                }
            }

            // The result is never null, so callers can assign it to childQuestionList without a
            // check.
            return listChild;
        }
    }
}
