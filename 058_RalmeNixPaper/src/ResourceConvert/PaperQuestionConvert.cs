/*
 * Converts question data from the resource-list model (getQuestionResourceList) into the
 * question-detail model (GetQuestionDetailResp.Question), and makes independent copies of detail
 * objects. QuestionResourceConvertQuestionDetail maps the top-level fields and nested lists, then
 * calls ChildQuestionConvert for the child questions. QuestionDetailConvertQuestionDetail copies
 * an existing detail object in the same way and calls ChildQuestionDetailCopyConvert for its
 * children. Attachment paths are turned into server and stream URIs only during resource
 * conversion; the copy methods carry the already-resolved values over unchanged. All methods are
 * static and share no state, so they can be called in any order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using AddinService.Enum.Resource;
using RalmeNix.JsonModel.Question;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using MelroRex.LaunchUtils;
using question = RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList.question;
using item = RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList.item;
using answer = RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList.answer;
using @file = RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList.file;
using childQuestion = RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList.childQuestion;
using teachingMaterialInfo = RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList.teachingMaterialInfo;

namespace RalmeNix.Paper.ResourceConvert
{
    /// <summary>
    /// Holds only static mapping methods with no fields, so it is used without creating an
    /// instance.
    /// </summary>
    public class PaperQuestionConvert
    {

        /// <summary>
        /// Builds a new detail object from a resource-list question and never modifies qsDetail.
        /// qsDetail must not be null, because its fields are read directly. Each optional list on
        /// the result is assigned only when the source list is non-null and has at least one entry;
        /// otherwise the method leaves that property unassigned. The child question collection is
        /// always assigned.
        /// </summary>
        public static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question
            QuestionResourceConvertQuestionDetail(
            RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList.question qsDetail)
        {
            RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question questionDetail =
                new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question();
            questionDetail.title = qsDetail.title;
            questionDetail.isAllowEdit = qsDetail.isAllowEdit;
            if (string.IsNullOrEmpty(qsDetail.defaultScore))
            {
                questionDetail.defaultscore = 0;
            }
            else
            {
                questionDetail.defaultscore = qsDetail.defaultScore.ToDouble();
            }
            questionDetail.sharerange = qsDetail.shareRange;
            questionDetail.degree = qsDetail.degree;
            questionDetail.degreename = qsDetail.degreeName;
            questionDetail.note = qsDetail.note;
            questionDetail.questionid = qsDetail.questionId;
            questionDetail.questioncode = qsDetail.questionCode;
            questionDetail.typelevel = qsDetail.typeLevel;
            questionDetail.typelevelname = qsDetail.typeLevelName;
            questionDetail.typelevellabelid = qsDetail.typeLevelLabelId;
            questionDetail.typelevellabelname = qsDetail.typeLevelLabelName;
            // Falls back to the plain type-level name when the source has no label name. For
            // example, if typeLevelLabelName is null and typeLevelName is "Choice", the label name
            // becomes "Choice".
            if (string.IsNullOrEmpty(questionDetail.typelevellabelname))
            {
                questionDetail.typelevellabelname = qsDetail.typeLevelName;
            }
            questionDetail.isDownload = qsDetail.isDownload;
            questionDetail.resPackagePath = qsDetail.resPackagePath;
            // Normalises the auto-mark flag to exactly "1" or "0". Only the string "1" maps to
            // "1"; null, "", "true" or "01" all become "0".
            questionDetail.isautomark = (qsDetail.isAutoMark == "1") ? "1" : "0";
            questionDetail.creator = qsDetail.creator;
            questionDetail.rowlable = qsDetail.rowlable;
            questionDetail.itemEmpty = qsDetail.itemEmpty;
            questionDetail.background = qsDetail.background;
            questionDetail.subjectid = qsDetail.subjectId;
            questionDetail.paragraphid = qsDetail.paragraphId;
            questionDetail.grade = qsDetail.grade;
            questionDetail.term = qsDetail.term;
            // The raw wrongPeopleNum is stored here unchanged. The defaulted count is stored
            // separately in wrongNum below.
            questionDetail.wrongPeopleNum = qsDetail.wrongPeopleNum;
            questionDetail.referTimes = qsDetail.referTimes;
            // Only the rank of the comment object is kept. If the source has no comment object,
            // the field is set to null.
            questionDetail.comment= (qsDetail.comment != null ? qsDetail.comment.rank : null);
            // Missing or empty counts are stored as the string "0", so rightNum and wrongNum are
            // never null or empty on the result.
            if (string.IsNullOrEmpty(qsDetail.rightPeopleNum))
            {
                questionDetail.rightNum = "0";
            }
            else
            {
                questionDetail.rightNum = qsDetail.rightPeopleNum;
            }
            if (string.IsNullOrEmpty(qsDetail.wrongPeopleNum))
            {
                questionDetail.wrongNum = "0";
            }
            else
            {
                questionDetail.wrongNum = qsDetail.wrongPeopleNum;
            }
            questionDetail.favoriteFlag = qsDetail.favoriteFlag;
            questionDetail.cycleNum = qsDetail.cycleNum;
            questionDetail.sequenceRelated = qsDetail.sequenceRelated;

            // Each knowledge entry is rebuilt as a new object carrying only the id and name, so
            // the result does not share entry instances with the source.
            if (qsDetail.knowledgeList != null && qsDetail.knowledgeList.Count > 0)
            {
                List<Knowledgelist> knowledgelist = new List<Knowledgelist>();
                foreach (Knowledgelist knowledge in qsDetail.knowledgeList)
                {
                    Knowledgelist nknowledge = new Knowledgelist()
                    {
                        knowledgeId = knowledge.knowledgeId,
                        knowledgeName = knowledge.knowledgeName
                    };
                    knowledgelist.Add(nknowledge);
                }
                questionDetail.knowledgelist = knowledgelist.ToObservableCollection();
            }
            // The target list is created as soon as the source list has entries, even if every
            // material is later skipped. In that case the result holds an empty, non-null list.
            if (qsDetail.teachingMaterialList != null && qsDetail.teachingMaterialList.Count > 0)
            {
                questionDetail.teachingmateriallist = new List<TeachingMaterialInfo>();
                foreach (teachingMaterialInfo teachingMaterialInfo in qsDetail.teachingMaterialList)
                {
                    // Null materials in the source list are skipped instead of causing an
                    // exception.
                    if (teachingMaterialInfo != null)
                    {
                        TeachingMaterialInfo item=new TeachingMaterialInfo();
                        item.teachingmaterialid = teachingMaterialInfo.teachingMaterialID;
                        item.teachingmaterialname = teachingMaterialInfo.teachingMaterialName;
                        item.chapterlist = new List<ChapterInfo>();
                        // A material is added to the result only inside this branch, so materials
                        // with a null or empty chapter list are not included. For example, with
                        // two source materials, one having three chapters and one having none, the
                        // result has one material with three chapters.
                        if (teachingMaterialInfo.chapterList != null && teachingMaterialInfo.chapterList.Count > 0)
                        {
                            foreach (chapterInfo chapterInfo in teachingMaterialInfo.chapterList)
                            {
                                ChapterInfo cInfo=new ChapterInfo();
                                cInfo.chapterid = chapterInfo.chapterId;
                                cInfo.chaptername = chapterInfo.chapterName;
                                item.chapterlist.Add(cInfo);
                            }
                            questionDetail.teachingmateriallist.Add(item);
                        }
                    }
                }
            }

            // Option items are copied field by field into new Itemlist objects, and the result is
            // stored as an array rather than a list.
            if (qsDetail.itemList != null && qsDetail.itemList.Count > 0)
            {
                List<Itemlist> itemlist = new List<Itemlist>();
                foreach (item v2Item in qsDetail.itemList)
                {
                    Itemlist item = new Itemlist();
                    item.content = v2Item.content;
                    item.sequenceno = v2Item.sequenceNo;
                    item.colNo = v2Item.colNo;
                    item.width = v2Item.width;
                    item.height = v2Item.height;
                    itemlist.Add(item);
                }
                questionDetail.itemlist = itemlist.ToArray();
            }
            // Explanation attachments. Each file's stored path is resolved to a server URI, and
            // its stream path is built using a format type derived from the file name's extension.
            if (qsDetail.noteFileList != null && qsDetail.noteFileList.Count > 0)
            {
                List<NoteFileList> noteFileList = new List<NoteFileList>();
                foreach (file noteFile in qsDetail.noteFileList)
                {
                    NoteFileList item = new NoteFileList();
                    item.filename = noteFile.fileName;
                    // The stored local path is passed through the server URI service. The result
                    // therefore holds whatever that service returns for the relative path or file
                    // id, not the raw stored value.
                    item.localpath = ServerUriService.GetServerUriByRelativePathOrFileId(noteFile.localPath);
                    item.size = noteFile.size;
                    item.type = noteFile.type;
                    // The extension is taken from fileName, so fileName must be non-null here. The
                    // format type looked up from that extension decides how the stream URI below
                    // is built.
                    var ext = noteFile.fileName.GetFileExtNonePoint2();
                    var formatType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(ext);
                    // The first argument is always an empty string. Only the file's streamPath and
                    // the format type vary between calls.
                    item.streamPath = ServerUriService.GetStreamUri(string.Empty, noteFile.streamPath, formatType);
                    noteFileList.Add(item);
                }
                questionDetail.noteFileList = noteFileList;
            }

            // Main question attachments are resolved in the same way as the explanation
            // attachments above: a server URI for the path, plus a stream URI built from the
            // extension's format type.
            if (qsDetail.fileList != null && qsDetail.fileList.Count > 0)
            {
                List<Filelist> fileList = new List<Filelist>();
                foreach (file qsFile in qsDetail.fileList)
                {
                    Filelist item = new Filelist();
                    item.filename = qsFile.fileName;
                    item.localpath = ServerUriService.GetServerUriByRelativePathOrFileId(qsFile.localPath);
                    item.size = qsFile.size;
                    item.type = qsFile.type;
                    var ext = qsFile.fileName.GetFileExtNonePoint2();
                    var formatType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(ext);
                    item.streamPath = ServerUriService.GetStreamUri(string.Empty, qsFile.streamPath, formatType);
                    fileList.Add(item);
                }
                questionDetail.filelist = fileList;
            }

            // Answers are rebuilt one per source entry, keeping content, score and sequence
            // number, and are stored as an array.
            if (qsDetail.answerList != null && qsDetail.answerList.Count > 0)
            {
                List<Answerlist> answerList = new List<Answerlist>();
                foreach (answer qsAnswerInfo in qsDetail.answerList)
                {
                    Answerlist answerItem = new Answerlist();
                    answerItem.content = qsAnswerInfo.content;
                    answerItem.score = qsAnswerInfo.score;
                    answerItem.score = qsAnswerInfo.score.ToDouble();
                    answerItem.sequenceno = qsAnswerInfo.sequenceNo;
                    answerList.Add(answerItem);
                }
                questionDetail.answerlist = answerList.ToArray();
            }
            // ChildQuestionConvert returns an empty collection rather than null when there are no
            // children. As a result, childquestionlist on the result is never null after this
            // call.
            questionDetail.childquestionlist = ChildQuestionConvert(qsDetail);
            return questionDetail;
        }

        /// <summary>
        /// Converts the child questions of a resource-list question into detail child entries, in
        /// source order. If paperQuestion is null or has no children, it returns a new empty
        /// collection, so callers can iterate the result without a null check.
        /// </summary>
        public static ObservableCollection<Childquestionlist> ChildQuestionConvert(question paperQuestion)
        {
            ObservableCollection<Childquestionlist> result = new ObservableCollection<Childquestionlist>();
            // Returning an empty collection here keeps the return contract non-null for a null
            // argument.
            if (paperQuestion == null)
            {
                return result;
            }

            if (paperQuestion.childQuestionList != null && paperQuestion.childQuestionList.Count > 0)
            {
                foreach (childQuestion childQuestion in paperQuestion.childQuestionList)
                {
                    Childquestionlist childquestionlist = new Childquestionlist();
                    childquestionlist.childid = childQuestion.childId;
                    if (string.IsNullOrEmpty(childQuestion.defaultScore))
                    {
                        childquestionlist.defaultscore = 0;
                    }
                    else
                    {
                        childquestionlist.defaultscore = childQuestion.defaultScore.ToDouble();
                    }
                    childquestionlist.note = childQuestion.note;
                    childquestionlist.title = childQuestion.title;
                    childquestionlist.typelevel = childQuestion.typeLevel;
                    // The child's type-level name is taken from questionTypeName, not from
                    // typeLevelName. Unlike the parent, there is no fallback that fills an empty
                    // label name.
                    childquestionlist.typelevelname = childQuestion.questionTypeName;
                    childquestionlist.typelevellabelid = childQuestion.typeLevelLabelId;
                    childquestionlist.typelevellabelname = childQuestion.typeLevelLabelName;
                    // The auto-mark value is copied as is, without the "1"/"0" normalisation
                    // applied to the parent.
                    childquestionlist.isAutoMark = childQuestion.isAutoMark;
                    // The child's sequence number comes from questionSequence.
                    childquestionlist.sequenceno = childQuestion.questionSequence;
                    childquestionlist.itemEmpty = childQuestion.itemEmpty;
                    childquestionlist.rowlable = childQuestion.rowlable;
                    childquestionlist.sequenceRelated = childQuestion.sequenceRelated;
                    // Child option items are copied field by field into new Itemlist objects, just
                    // like the parent's items.
                    if (childQuestion.itemList != null && childQuestion.itemList.Count > 0)
                    {
                        List<Itemlist> childquestionItemlist = new List<Itemlist>();
                        foreach (item item in childQuestion.itemList)
                        {
                            Itemlist itemlist = new Itemlist();
                            itemlist.content = item.content;
                            itemlist.sequenceno = item.sequenceNo;
                            itemlist.colNo = item.colNo;
                            itemlist.width = item.width;
                            itemlist.height = item.height;
                            childquestionItemlist.Add(itemlist);
                        }
                        childquestionlist.itemlist = childquestionItemlist.ToArray();
                    }
                    if (childQuestion.answerList != null && childQuestion.answerList.Count > 0)
                    {
                        List<Answerlist> childquestionAnswerList = new List<Answerlist>();
                        foreach (answer answer in childQuestion.answerList)
                        {
                            Answerlist answerlist = new Answerlist();
                            answerlist.content = answer.content;
                            answerlist.score = answer.score;
                            answerlist.sequenceno = answer.sequenceNo;
                            childquestionAnswerList.Add(answerlist);
                        }
                        childquestionlist.answerlist = childquestionAnswerList.ToArray();
                    }
                    // Child explanation attachments are resolved through the same server URI,
                    // extension and format-type lookup used for the parent's attachments.
                    if (childQuestion.noteFileList != null && childQuestion.noteFileList.Count > 0)
                    {
                        List<NoteFileList> noteFileList = new List<NoteFileList>();
                        foreach (file noteFile in childQuestion.noteFileList)
                        {
                            NoteFileList item = new NoteFileList();
                            item.filename = noteFile.fileName;
                            item.localpath = ServerUriService.GetServerUriByRelativePathOrFileId(noteFile.localPath);
                            item.size = noteFile.size;
                            item.type = noteFile.type;
                            var ext = noteFile.fileName.GetFileExtNonePoint2();
                            var formatType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(ext);
                            item.streamPath = ServerUriService.GetStreamUri(string.Empty, noteFile.streamPath, formatType);
                            noteFileList.Add(item);
                        }
                        childquestionlist.noteFileList = noteFileList;
                    }
                    // Child attachments follow the same resolution steps. Each file's fileName
                    // must be non-null so its extension can be read.
                    if (childQuestion.fileList != null && childQuestion.fileList.Count > 0)
                    {
                        List<Filelist> fileList = new List<Filelist>();
                        foreach (file file in childQuestion.fileList)
                        {
                            Filelist item = new Filelist();
                            item.filename = file.fileName;
                            item.localpath = ServerUriService.GetServerUriByRelativePathOrFileId(file.localPath);
                            item.size = file.size;
                            item.type = file.type;
                            var ext = file.fileName.GetFileExtNonePoint2();
                            var formatType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(ext);
                            item.streamPath = ServerUriService.GetStreamUri(string.Empty, file.streamPath, formatType);
                            fileList.Add(item);
                        }
                        childquestionlist.fileList = fileList;
                    }
                    // Each child is added once, in source order, after all its lists have been
                    // filled.
                    result.Add(childquestionlist);
                }
            }
            return result;
        }
        /// <summary>
        /// Returns a new detail object built from an existing one, with every nested list entry
        /// recreated. Adding, removing or editing entries in the copy's lists therefore leaves the
        /// source's lists unchanged. questionDetail must not be null. Only the fields assigned
        /// below are carried over; for example, degreename, rightNum and wrongNum are not copied.
        /// </summary>
        public static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question
            QuestionDetailConvertQuestionDetail(
            RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question
                questionDetail)
        {
            RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question
                copyQuestionDetail =
                    new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question();

            copyQuestionDetail.title = questionDetail.title;
            copyQuestionDetail.defaultscore = questionDetail.defaultscore;
            copyQuestionDetail.degree = questionDetail.degree;
            copyQuestionDetail.paragraphid = questionDetail.paragraphid;
            copyQuestionDetail.subjectid = questionDetail.subjectid;
            copyQuestionDetail.grade = questionDetail.grade;
            copyQuestionDetail.term = questionDetail.term;
            copyQuestionDetail.sharerange = questionDetail.sharerange;
            copyQuestionDetail.note = questionDetail.note;
            copyQuestionDetail.questionid = questionDetail.questionid;
            copyQuestionDetail.questioncode = questionDetail.questioncode;
            copyQuestionDetail.typelevel = questionDetail.typelevel;
            copyQuestionDetail.typelevelname = questionDetail.typelevelname;
            copyQuestionDetail.typelevellabelid = questionDetail.typelevellabelid;
            copyQuestionDetail.typelevellabelname = questionDetail.typelevellabelname;
            // The fallback reads the copy's own typelevelname, which was copied just above. An
            // empty label name therefore becomes the source's type-level name.
            if (string.IsNullOrEmpty(copyQuestionDetail.typelevellabelname))
            {
                copyQuestionDetail.typelevellabelname = copyQuestionDetail.typelevelname;
            }
            // The flag is normalised again, so a source value other than "1" is stored as "0" in
            // the copy.
            copyQuestionDetail.isautomark = (questionDetail.isautomark == "1") ? "1" : "0";
            copyQuestionDetail.creator = questionDetail.creator;
            copyQuestionDetail.rowlable = questionDetail.rowlable;
            copyQuestionDetail.itemEmpty = questionDetail.itemEmpty;
            copyQuestionDetail.background = questionDetail.background;
            // editiontypeid is copied here, although the resource conversion above does not set
            // it.
            copyQuestionDetail.editiontypeid = questionDetail.editiontypeid;

            // The knowledge list is rebuilt as a new ObservableCollection of new entries, and only
            // when IsNotEmpty reports entries.
            if (questionDetail.knowledgelist.IsNotEmpty())
            {
                copyQuestionDetail.knowledgelist = new ObservableCollection<Knowledgelist>();
                foreach (Knowledgelist knowledge in questionDetail.knowledgelist)
                {
                    Knowledgelist nknowledge = new Knowledgelist()
                    {
                        knowledgeId = knowledge.knowledgeId,
                        knowledgeName = knowledge.knowledgeName
                    };
                    copyQuestionDetail.knowledgelist.Add(nknowledge);
                }
            }
            // Unlike the resource conversion, every material is added to the copy, including those
            // without chapters. Those are kept with an empty, non-null chapter list.
            if (questionDetail.teachingmateriallist != null && questionDetail.teachingmateriallist.Count > 0)
            {
                copyQuestionDetail.teachingmateriallist = new List<TeachingMaterialInfo>();
                foreach (TeachingMaterialInfo teachingMaterialInfo in questionDetail.teachingmateriallist)
                {
                    TeachingMaterialInfo item=new TeachingMaterialInfo();
                    item.chapterlist = new List<ChapterInfo>();
                    item.teachingmaterialid = teachingMaterialInfo.teachingmaterialid;
                    item.teachingmaterialname = teachingMaterialInfo.teachingmaterialname;
                    if (teachingMaterialInfo.chapterlist != null && teachingMaterialInfo.chapterlist.Count > 0)
                    {
                        foreach (ChapterInfo chapterInfo in teachingMaterialInfo.chapterlist)
                        {
                            ChapterInfo cpit = new ChapterInfo();
                            cpit.chapterid = chapterInfo.chapterid;
                            cpit.chaptername = chapterInfo.chaptername;
                            item.chapterlist.Add(cpit);
                        }
                    }
                    copyQuestionDetail.teachingmateriallist.Add(item);
                }
            }

            // Items are recreated and stored as a new array, so the copy does not share item
            // objects with the source.
            if (questionDetail.itemlist != null && questionDetail.itemlist.Length > 0)
            {
                List<Itemlist> itemlist = new List<Itemlist>();
                foreach (Itemlist item in questionDetail.itemlist)
                {
                    Itemlist copyItem = new Itemlist();
                    copyItem.content = item.content;
                    copyItem.sequenceno = item.sequenceno;
                    copyItem.colNo = item.colNo;
                    copyItem.width = item.width;
                    copyItem.height = item.height;
                    itemlist.Add(copyItem);
                }
                copyQuestionDetail.itemlist = itemlist.ToArray();
            }
            // Attachment paths are copied exactly as stored. They were resolved when the source
            // detail was built, so they are not passed through the URI services again.
            if (questionDetail.noteFileList != null && questionDetail.noteFileList.Count > 0)
            {
                List<NoteFileList> noteFileList = new List<NoteFileList>();
                foreach (NoteFileList noteFile in questionDetail.noteFileList)
                {
                    NoteFileList item = new NoteFileList();
                    item.filename = noteFile.filename;
                    item.localpath = noteFile.localpath;
                    item.size = noteFile.size;
                    item.type = noteFile.type;
                    item.streamPath = noteFile.streamPath;
                    noteFileList.Add(item);
                }
                copyQuestionDetail.noteFileList = noteFileList;
            }

            if (questionDetail.filelist != null && questionDetail.filelist.Count > 0)
            {
                List<Filelist> fileList = new List<Filelist>();
                foreach (Filelist file in questionDetail.filelist)
                {
                    Filelist item = new Filelist();
                    item.filename = file.filename;
                    item.localpath = file.localpath;
                    item.size = file.size;
                    item.type = file.type;
                    item.streamPath = file.streamPath;
                    fileList.Add(item);
                }
                copyQuestionDetail.filelist = fileList;
            }

            // Answers are recreated with content, score and sequence number, and the result is
            // stored as a new array.
            if (questionDetail.answerlist != null && questionDetail.answerlist.Length > 0)
            {
                List<Answerlist> answerList = new List<Answerlist>();
                foreach (Answerlist answerInfo in questionDetail.answerlist)
                {
                    Answerlist answerItem = new Answerlist();
                    answerItem.content = answerInfo.content;
                    answerItem.score = answerInfo.score;
                    answerItem.score = answerInfo.score.ToDouble();
                    answerItem.sequenceno = answerInfo.sequenceno;
                    answerList.Add(answerItem);
                }
                copyQuestionDetail.answerlist = answerList.ToArray();
            }
            // Delegates to the child copy routine, which returns an empty collection rather than
            // null when there are no children.
            copyQuestionDetail.childquestionlist = ChildQuestionDetailCopyConvert(questionDetail);
            return copyQuestionDetail;
        }

        /// <summary>
        /// Copies the child questions of a detail object into new Childquestionlist objects, in
        /// source order. It returns an empty collection when questionDetail is null or has no
        /// children.
        /// </summary>
        public static ObservableCollection<Childquestionlist> ChildQuestionDetailCopyConvert(RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question questionDetail)
        {
            ObservableCollection<Childquestionlist> result=new ObservableCollection<Childquestionlist>();
            if (questionDetail == null)
            {
                return result;
            }

            if (questionDetail.childquestionlist != null && questionDetail.childquestionlist.Count > 0)
            {
                foreach (RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Childquestionlist childquestion in questionDetail.childquestionlist)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Childquestionlist
                        copyChildquestionlist =
                            new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Childquestionlist();

                    copyChildquestionlist.childid = childquestion.childid;
                    // The score is copied without defaulting or conversion. Whatever the source
                    // child already holds is kept.
                    copyChildquestionlist.defaultscore = childquestion.defaultscore;
                    copyChildquestionlist.note = childquestion.note;
                    copyChildquestionlist.title = childquestion.title;
                    copyChildquestionlist.typelevel = childquestion.typelevel;
                    copyChildquestionlist.typelevelname = childquestion.typelevelname;
                    copyChildquestionlist.typelevellabelid = childquestion.typelevellabelid;
                    copyChildquestionlist.typelevellabelname = childquestion.typelevellabelname;
                    // The auto-mark value is copied without normalisation, and sequenceRelated is
                    // not among the fields copied for a child.
                    copyChildquestionlist.isAutoMark = childquestion.isAutoMark;
                    copyChildquestionlist.sequenceno = childquestion.sequenceno;
                    copyChildquestionlist.itemEmpty = childquestion.itemEmpty;
                    copyChildquestionlist.rowlable = childquestion.rowlable;
                    // Child items are recreated field by field and stored as a new array.
                    if (childquestion.itemlist != null && childquestion.itemlist.Length > 0)
                    {
                        List<Itemlist> childquestionItemlist = new List<Itemlist>();
                        foreach (Itemlist itemlistItem in childquestion.itemlist)
                        {
                            Itemlist item = new Itemlist();
                            item.content = itemlistItem.content;
                            item.sequenceno = itemlistItem.sequenceno;
                            item.colNo = itemlistItem.colNo;
                            item.width = itemlistItem.width;
                            item.height = itemlistItem.height;
                            childquestionItemlist.Add(item);
                        }
                        copyChildquestionlist.itemlist = childquestionItemlist.ToArray();
                    }
                    if (childquestion.answerlist != null && childquestion.answerlist.Length > 0)
                    {
                        List<Answerlist> childquestionAnswerList = new List<Answerlist>();
                        foreach (Answerlist answerInfo in childquestion.answerlist)
                        {
                            Answerlist answerItem = new Answerlist();
                            answerItem.content = answerInfo.content;
                            answerItem.score = answerInfo.score;
                            answerItem.sequenceno = answerInfo.sequenceno;
                            childquestionAnswerList.Add(answerItem);
                        }
                        copyChildquestionlist.answerlist = childquestionAnswerList.ToArray();
                    }
                    // Child attachment paths and stream paths are copied as stored, with no URI
                    // resolution.
                    if (childquestion.noteFileList != null && childquestion.noteFileList.Count > 0)
                    {
                        List<NoteFileList> noteFileList = new List<NoteFileList>();
                        foreach (NoteFileList noteFile in childquestion.noteFileList)
                        {
                            NoteFileList item = new NoteFileList();
                            item.filename = noteFile.filename;
                            item.localpath = noteFile.localpath;
                            item.size = noteFile.size;
                            item.type = noteFile.type;
                            item.streamPath=noteFile.streamPath;
                            noteFileList.Add(item);
                        }
                        copyChildquestionlist.noteFileList = noteFileList;
                    }
                    if (childquestion.fileList != null && childquestion.fileList.Count > 0)
                    {
                        List<Filelist> fileList = new List<Filelist>();
                        foreach (Filelist file in childquestion.fileList)
                        {
                            Filelist item = new Filelist();
                            item.filename = file.filename;
                            item.localpath = file.localpath;
                            item.size = file.size;
                            item.type = file.type;
                            item.streamPath = file.streamPath;
                            fileList.Add(item);
                        }
                        copyChildquestionlist.fileList = fileList;
                    }
                    // Each copied child is added in source order, once all its lists are built.
                    result.Add(copyChildquestionlist);
                }
            }
            return result;
        }

    }
}
