/*
 * Converts a question from the answer-statistics response into the question-detail response shape.
 * The top-level method copies scalar fields one by one. It rebuilds the item, file, answer and
 * note-file lists only when the source list is non-null and non-empty, then calls the child
 * converter for nested child questions. The child converter does the same for each child and
 * stamps it with the parent's question id. A null or empty source list leaves the matching target
 * list unassigned.
 */
using RalmeNix.JsonModel.Paper.QuestionAnswerStats;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using MelroRex.LaunchUtils;

namespace AddinService.Model.Paper
{
    /// <summary>
    /// Stateless: both methods are static and build new target objects without assigning anything
    /// on the source question.
    /// </summary>
    public class StudentAnswerStatsConvert
    {
        ///数据结构类型转化 （GetQuestionAnswerStatsResp.Question =》 GetQuestionDetailResp.Question）
        public static GetQuestionDetailResp.Question StudentAnswerStatsQuestionConvertDetailQuestion(GetQuestionAnswerStatsResp.Question question)
        {
            GetQuestionDetailResp.Question qst = new GetQuestionDetailResp.Question()
            {
                title = question.title,
                defaultscore = string.IsNullOrEmpty(question.defaultScore) ? 0 : question.defaultScore.ToDouble(),
                questionsequence = question.questionSequence,
                degreename = question.degreeName,
                note = question.note,
                questionid = question.questionId,
                typelevel = question.typeLevel,
                typelevelname = question.typeLevelName,
                typelevellabelid = question.typeLevelLabelId,
                typelevellabelname = question.typeLevelLabelName,
                creator = question.creator,
                rowlable = question.rowlable,
                isautomark = question.isAutoMark,
                itemEmpty = question.itemEmpty,
                cycleNum = question.cycleNum,
                sequenceRelated = question.sequenceRelated //添加同源判断
            };
            // Both null and zero-count lists are skipped, so an empty source list leaves
            // qst.itemlist unassigned rather than setting it to an empty array.
            if (question.itemlist != null && question.itemlist.Count > 0)
            {
                List<GetQuestionDetailResp.Itemlist> itemlist = new List<GetQuestionDetailResp.Itemlist>();
                foreach (GetQuestionAnswerStatsResp.Itemlist item in question.itemlist)
                {
                    // Only these five values are copied per option; sequenceno carries the option
                    // order unchanged.
                    GetQuestionDetailResp.Itemlist il = new GetQuestionDetailResp.Itemlist()
                    {
                        content = item.content,
                        sequenceno = item.sequenceno,
                        colNo = item.colNo,
                        height = item.height,
                        width = item.width
                    };
                    itemlist.Add(il);
                }
                // Item and answer lists are assigned as arrays, while file and note-file lists are
                // assigned as List instances.
                qst.itemlist = itemlist.ToArray();
            }
            if (question.fileList != null && question.fileList.Count > 0)
            {
                List<GetQuestionDetailResp.Filelist> filelist = new List<GetQuestionDetailResp.Filelist>();
                foreach (GetQuestionAnswerStatsResp.FileList file in question.fileList)
                {
                    // Property names change on copy, for example fileName becomes filename and
                    // localPath becomes localpath; this mapping must be kept in step with both
                    // response types.
                    GetQuestionDetailResp.Filelist fl = new GetQuestionDetailResp.Filelist()
                    {
                        fileId = file.fileId,
                        filename = file.fileName,
                        localpath = file.localPath,
                        size = file.size,
                        type = file.type,
                        streamPath = file.streamPath
                    };
                    filelist.Add(fl);
                }
                qst.filelist = filelist;
            }
            if (question.answerlist != null && question.answerlist.Count > 0)
            {
                List<GetQuestionDetailResp.Answerlist> answerlist = new List<GetQuestionDetailResp.Answerlist>();
                foreach (GetQuestionAnswerStatsResp.Answerlist al in question.answerlist)
                {
                    // Answer scores follow the same rule as defaultScore: a null or empty score is
                    // stored as 0.
                    GetQuestionDetailResp.Answerlist answer = new GetQuestionDetailResp.Answerlist()
                    {
                        content = al.content,
                        score = string.IsNullOrEmpty(al.score) ? 0 : al.score.ToDouble(),
                        sequenceno = al.sequenceno
                    };
                    answerlist.Add(answer);
                }
                qst.answerlist = answerlist.ToArray();
            }
            // Note files carry no fileId, unlike the file list above, so only name, path, size,
            // stream path and type are copied.
            if (question.noteFileList != null && question.noteFileList.Count > 0)
            {
                List<GetQuestionDetailResp.NoteFileList> noteFileList = new List<GetQuestionDetailResp.NoteFileList>();
                foreach (GetQuestionAnswerStatsResp.NoteFileList note in question.noteFileList)
                {
                    GetQuestionDetailResp.NoteFileList nf = new GetQuestionDetailResp.NoteFileList()
                    {
                        filename = note.filename,
                        localpath = note.localpath,
                        size = note.size,
                        streamPath = note.streamPath,
                        type = note.type
                    };
                    noteFileList.Add(nf);
                }
                qst.noteFileList = noteFileList;
            }
            // This call always runs, even without children, so qst.childquestionlist ends up as a
            // collection that is empty when the source has no child questions.
            qst.childquestionlist = StudentAnswerStatsChildQuestionConvert(question);
            return qst;
        }

        ///数据结构类型转化 （GetQuestionAnswerStatsResp.Question =》 GetQuestionDetailResp.Question）
        public static ObservableCollection<GetQuestionDetailResp.Childquestionlist> StudentAnswerStatsChildQuestionConvert(GetQuestionAnswerStatsResp.Question paperQuestion)
        {
            // The collection is created before any check, so both the null-question case and the
            // no-children case return an empty collection, never null.
            ObservableCollection<GetQuestionDetailResp.Childquestionlist> childQuestionList = new ObservableCollection<GetQuestionDetailResp.Childquestionlist>();
            if (paperQuestion == null)
            {
                return childQuestionList;
            }
            if (paperQuestion.childQuestionList != null && paperQuestion.childQuestionList.Count > 0)
            {
                foreach (GetQuestionAnswerStatsResp.ChildQuestionList question in paperQuestion.childQuestionList)
                {
                    // Each child records the parent's questionId as ParentQuestionId, and its
                    // questionSequence becomes sequenceno, not questionsequence as at the top
                    // level.
                    GetQuestionDetailResp.Childquestionlist childQst = new GetQuestionDetailResp.Childquestionlist()
                    {
                        ParentQuestionId = paperQuestion.questionId,
                        childid = question.childId,
                        defaultscore = string.IsNullOrEmpty(question.defaultScore) ? 0 : question.defaultScore.ToDouble(),
                        note = question.note,
                        title = question.title,
                        typelevel = question.typeLevel,
                        sequenceno = question.questionSequence,
                        typelevellabelname = question.typelevellabelname,
                        typelevellabelid = question.typeLevelLabelId,
                        rowlable = question.rowlable,
                        itemEmpty = question.itemEmpty,
                        sequenceRelated = question.sequenceRelated,
                        isAutoMark = question.isAutoMark
                    };
                    // typelevelname is assigned only when the source has one, so a null name
                    // leaves the target's initial value in place instead of overwriting it with
                    // null.
                    if (question.typeLevelName != null)
                    {
                        childQst.typelevelname = question.typeLevelName;
                    }
                    // Child lists use the same null-or-empty guard and per-entry mapping as the
                    // top-level method; a change to one mapping must be mirrored in the other to
                    // keep parent and child questions consistent.
                    if (question.itemlist != null && question.itemlist.Count > 0)
                    {
                        List<GetQuestionDetailResp.Itemlist> itemlist = new List<GetQuestionDetailResp.Itemlist>();
                        foreach (GetQuestionAnswerStatsResp.Itemlist item in question.itemlist)
                        {
                            GetQuestionDetailResp.Itemlist il = new GetQuestionDetailResp.Itemlist()
                            {
                                content = item.content,
                                sequenceno = item.sequenceno,
                                colNo = item.colNo,
                                width = item.width,
                                height = item.height
                            };
                            itemlist.Add(il);
                        }
                        // ToArray copies the built list into a new array, so the temporary list is
                        // not shared with the target.
                        childQst.itemlist = itemlist.ToArray();
                    }
                    if (question.answerlist != null && question.answerlist.Count > 0)
                    {
                        List<GetQuestionDetailResp.Answerlist> answerlist = new List<GetQuestionDetailResp.Answerlist>();
                        foreach (GetQuestionAnswerStatsResp.Answerlist al in question.answerlist)
                        {
                            // Same empty-score rule as the parent: null or empty becomes 0.
                            GetQuestionDetailResp.Answerlist answer = new GetQuestionDetailResp.Answerlist()
                            {
                                content = al.content,
                                score = string.IsNullOrEmpty(al.score) ? 0 : al.score.ToDouble(),
                                sequenceno = al.sequenceno
                            };
                            answerlist.Add(answer);
                        }
                        childQst.answerlist = answerlist.ToArray();
                    }
                    if (question.noteFileList != null && question.noteFileList.Count > 0)
                    {
                        List<GetQuestionDetailResp.NoteFileList> noteFileList = new List<GetQuestionDetailResp.NoteFileList>();
                        foreach (GetQuestionAnswerStatsResp.NoteFileList note in question.noteFileList)
                        {
                            GetQuestionDetailResp.NoteFileList nf = new GetQuestionDetailResp.NoteFileList()
                            {
                                filename = note.filename,
                                localpath = note.localpath,
                                size = note.size,
                                streamPath = note.streamPath,
                                type = note.type
                            };
                            noteFileList.Add(nf);
                        }
                        childQst.noteFileList = noteFileList;
                    }
                    // For children, file lists are copied after note files, the reverse of the
                    // top-level order; this has no effect on the result because each list is built
                    // independently.
                    if (question.fileList != null && question.fileList.Count > 0)
                    {
                        List<GetQuestionDetailResp.Filelist> filelist = new List<GetQuestionDetailResp.Filelist>();
                        foreach (GetQuestionAnswerStatsResp.FileList file in question.fileList)
                        {
                            GetQuestionDetailResp.Filelist fl = new GetQuestionDetailResp.Filelist()
                            {
                                fileId = file.fileId,
                                filename = file.fileName,
                                localpath = file.localPath,
                                size = file.size,
                                streamPath = file.streamPath,
                                type = file.type
                            };
                            filelist.Add(fl);
                        }
                        // The child target's file property is named fileList, unlike filelist on
                        // the top-level Question.
                        childQst.fileList = filelist;
                    }
                    // Children are added in source order, so the output collection keeps the order
                    // of childQuestionList.
                    childQuestionList.Add(childQst);
                }
            }
            return childQuestionList;
        }

    }
}
