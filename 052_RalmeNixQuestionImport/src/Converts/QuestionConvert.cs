using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;

namespace RalmeNix.QuestionImport.Converts
{
    /// <summary>
    /// Turns an imported question into a child question of a compound question: the fields the two
    /// models share are copied; the lists are handed on as they are.
    /// </summary>
    public static class QuestionConvert
    {
        public static Childquestionlist ConvertQuestionToQuestionChild(Question qs)
        {
            return new Childquestionlist
            {
                title = qs.title,
                typelevel = qs.typelevel,
                typelevelname = qs.typelevelname,
                typelevellabelid = qs.typelevellabelid,
                typelevellabelname = qs.typelevellabelname,
                note = qs.note,
                itemlist = qs.itemlist,
                answerlist = qs.answerlist,
                defaultscore = qs.defaultscore,
                numprow = qs.numprow,
                rowlable = qs.rowlable,
                isitemrandom = qs.isitemrandom,
                itemEmpty = qs.itemEmpty,
                fileList = qs.filelist,
                noteFileList = qs.noteFileList,
                isAutoMark = qs.isautomark,
                degreename = qs.degreename,
                sequenceRelated = qs.sequenceRelated
            };
        }
    }
}
