/*
 * Compares a question as it stands in the add-request model with the detail the server returned.
 * It returns true at the first difference it finds and false only when every checked field
 * matches. The creator is checked first: if the detail's creator is not the current login user's
 * account, the result is true without comparing anything else. The scalar fields come next:
 * paragraph, subject, grade, term, title and itemEmpty. After them come the lists, each compared
 * by position: knowledge ids, teaching materials with their chapters, item contents, answer
 * contents, file local paths and note-file local paths. For most fields, a null on one side and a
 * value on the other counts as a difference.
 */
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using RalmeNix.JsonModel.Enum;
using MelroRex.LaunchUtils;
using System.Linq;

using System;

namespace RalmeNix.Question.ResourceConvert
{
    public class QuestionIsEditVailadta
    {



        public static bool ValidateQuestionEdit(GetQuestionDetailResp resp, GetQuestionAddReq.Questionlist question)
         {
             var resp1 = resp.question;
             // Questions created by another account always report true, whatever their content.
             if (!resp.question.creator.Equals(Service.ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount))
             {
                 return true;
             }

             // The one-sided null test runs before Equals, so Equals below is only called when
             // both sides are non-null. Subject, grade and term repeat this pair of checks.
             if ((question.paragraphid == null && resp1.paragraphid != null) || (question.paragraphid != null && resp1.paragraphid == null))
             {
                 return true;
             }
             if (question.paragraphid != null && resp1.paragraphid != null && !resp1.paragraphid.Equals(question.paragraphid))
             {
                 return true;
             }

             if ((question.subjectid == null && resp1.subjectid != null) || (question.subjectid != null && resp1.subjectid == null))
             {
                 return true;
             }

             if (question.subjectid != null && resp1.subjectid != null && !resp1.subjectid.Equals(question.subjectid))
             {
                 return true;
             }
             if ((question.grade == null && resp1.grade != null) || (question.grade != null && resp1.grade == null))
             {
                 return true;
             }
             if (question.grade != null && resp1.grade != null && !resp1.grade.Equals(question.grade))
             {
                 return true;
             }



             if ((question.term == null && resp1.term != null) || (question.term != null && resp1.term == null))
             {
                 return true;
             }
             if (question.term != null && resp1.term != null && !resp1.term.Equals(question.term))
             {
                 return true;
             }

             // Title and itemEmpty differ only when both sides are non-empty and unequal. Clearing
             // a title, or filling in one that was empty, is not reported.
             if (!string.IsNullOrEmpty(question.title) && !string.IsNullOrEmpty(resp1.title))
             {
                 if (!resp1.title.Equals(question.title))
                     return true;
             }
             if (!string.IsNullOrEmpty(question.itemEmpty) && !string.IsNullOrEmpty(resp1.itemEmpty))
             {
                 if (!resp1.itemEmpty.Equals(question.itemEmpty))
                     return true;
             }


             if ((question.knowledgelist == null && resp1.knowledgelist != null) || (question.knowledgelist != null && resp1.knowledgelist == null))
             {
                 return true;
             }
             // Counts are compared before the indexed comparison so that resp1.knowledgelist[i]
             // stays in range.
             if (question.knowledgelist != null && resp1.knowledgelist != null && question.knowledgelist.Count != resp1.knowledgelist.Count)
             {
                 return true;
             }


             // The order matters: knowledge ids [A, B] against [B, A] count as a difference even
             // though the sets are equal.
             if (question.knowledgelist != null && resp1.knowledgelist != null && question.knowledgelist.Where((t, i) => t.knowledgeId != resp1.knowledgelist[i].knowledgeId).Any())
             {
                 return true;
             }





             if ((question.teachingmateriallist == null && resp1.teachingmateriallist != null) || (question.teachingmateriallist != null && resp1.teachingmateriallist == null))
             {
                 return true;
             }
             if (question.teachingmateriallist != null && resp1.teachingmateriallist != null && question.teachingmateriallist.Count != resp1.teachingmateriallist.Count)
             {
                 return true;
             }
             // Each teaching material is matched by index. Its id is compared first, then its
             // chapter list, using the same null, count and positional chapter-id rules.
             if (question.teachingmateriallist != null && resp1.teachingmateriallist != null)
             {
                 for (var i = 0; i < question.teachingmateriallist.Count; i++)
                 {
                     if (question.teachingmateriallist[i].teachingmaterialid != resp1.teachingmateriallist[i].teachingmaterialid)
                     {
                         return true;
                     }

                     if ((question.teachingmateriallist[i].chapterlist == null && resp1.teachingmateriallist[i].chapterlist != null) ||
                         (question.teachingmateriallist[i].chapterlist != null && resp1.teachingmateriallist[i].chapterlist == null))
                     {
                         return true;
                     }
                     if (question.teachingmateriallist[i].chapterlist != null && resp1.teachingmateriallist[i].chapterlist != null && question.teachingmateriallist[i].chapterlist.Count !=
                         resp1.teachingmateriallist[i].chapterlist.Count)
                     {
                         return true;
                     }
                     if (question.teachingmateriallist[i].chapterlist != null && resp1.teachingmateriallist[i].chapterlist != null && (
                         question.teachingmateriallist[i].chapterlist.Where((t, i1) => t.chapterid != resp1.teachingmateriallist[i].chapterlist[i1].chapterid).Any()))
                     {
                         return true;
                     }
                 }
             }
             


             if ((question.itemlist == null && resp1.itemlist != null) || (question.itemlist != null && resp1.itemlist == null))
             {
                 return true;
             }
             // The response holds items in an array (Length) and the question in a list (Count);
             // equal sizes are required before indexing.
             if (question.itemlist != null && resp1.itemlist != null && resp1.itemlist.Length != question.itemlist.Count)
             {
                 return true;
             }
             if (question.itemlist != null && resp1.itemlist != null)
             {
                 for (var i = 0; i < question.itemlist.Count; i++)
                 {
                     // Null and empty content are treated alike. A null on one side against "" on
                     // the other is not a difference, because both pass IsNullOrEmpty.
                     if (string.IsNullOrEmpty(question.itemlist[i].content) && !string.IsNullOrEmpty(resp1.itemlist[i].content))
                     {
                         return true;
                     }
                     if (!string.IsNullOrEmpty(question.itemlist[i].content) && string.IsNullOrEmpty(resp1.itemlist[i].content))
                     {
                         return true;
                     }
                     if (!string.IsNullOrEmpty(question.itemlist[i].content) && !string.IsNullOrEmpty(resp1.itemlist[i].content) && !question.itemlist[i].content.Equals(resp1.itemlist[i].content))
                     {
                         return true;
                     }


                 }
             }


             // Answers follow exactly the same null, length and per-index content rules as items.
             if ((question.answerlist == null && resp1.answerlist != null) || (question.answerlist != null && resp1.answerlist == null))
             {
                 return true;
             }
             if (question.answerlist != null && resp1.answerlist != null && resp1.answerlist.Length != question.answerlist.Count)
             {
                 return true;
             }

             if (question.answerlist != null && resp1.answerlist != null)
             {
                 for (var i = 0; i < question.answerlist.Count; i++)
                 {

                     if (string.IsNullOrEmpty(question.answerlist[i].content) && !string.IsNullOrEmpty(resp1.answerlist[i].content))
                     {
                         return true;
                     }
                     if (!string.IsNullOrEmpty(question.answerlist[i].content) && string.IsNullOrEmpty(resp1.answerlist[i].content))
                     {
                         return true;
                     }
                     if (!string.IsNullOrEmpty(question.answerlist[i].content) && !string.IsNullOrEmpty(resp1.answerlist[i].content) && !question.answerlist[i].content.Equals(resp1.answerlist[i].content))
                     {
                         return true;
                     }

                 }
             }
           



             if ((question.filelist == null && resp1.filelist != null) || (question.filelist != null && resp1.filelist == null))
             {
                 return true;
             }
             if (question.filelist != null && resp1.filelist != null && resp1.filelist.Count != question.filelist.Count)
             {
                 return true;
             }
             if (question.filelist != null && resp1.filelist != null)
             {
                 for (var i = 0; i < question.filelist.Count; i++)
                 {

                     // Files are compared only by localpath; other fields of each file entry do
                     // not affect the result.
                     if (string.IsNullOrEmpty(question.filelist[i].localpath) && !string.IsNullOrEmpty(resp1.filelist[i].localpath))
                     {
                         return true;
                     }
                     if (!string.IsNullOrEmpty(question.filelist[i].localpath) && string.IsNullOrEmpty(resp1.filelist[i].localpath))
                     {
                         return true;
                     }
                     if (!string.IsNullOrEmpty(question.filelist[i].localpath) && !string.IsNullOrEmpty(resp1.filelist[i].localpath) && !question.filelist[i].localpath.Equals(resp1.filelist[i].localpath))
                     {
                         return true;
                     }


                 }
             }
             


                // Note files use the same rules as files: a one-sided null, a count mismatch, or a
                // differing localpath at any index.
                if ((question.noteFileList == null && resp1.noteFileList != null) || (question.noteFileList != null && resp1.noteFileList == null))
             {
                 return true;
             }
             if (question.noteFileList != null && resp1.noteFileList != null && resp1.noteFileList.Count != question.noteFileList.Count)
             {
                 return true;
             }
             if (question.noteFileList != null && resp1.noteFileList != null)
             {
                 for (var i = 0; i < question.noteFileList.Count; i++)
                 {

                     if (string.IsNullOrEmpty(question.noteFileList[i].localpath) && !string.IsNullOrEmpty(resp1.noteFileList[i].localpath))
                     {
                         return true;
                     }
                     if (!string.IsNullOrEmpty(question.noteFileList[i].localpath) && string.IsNullOrEmpty(resp1.noteFileList[i].localpath))
                     {
                         return true;
                     }
                     if (!string.IsNullOrEmpty(question.noteFileList[i].localpath) && !string.IsNullOrEmpty(resp1.noteFileList[i].localpath) && !question.noteFileList[i].localpath.Equals(resp1.noteFileList[i].localpath))
                     {
                         return true;
                     }


                 }
             }
             
             

             // Reached only when the creator matches and no checked field or list entry differs.
             return false;
         }
    }
}
