/*
 * Decides whether a paper was changed by comparing a saved copy with the edited one. IsPaperEdit
 * checks the title, the game template, and five property values read from the property controls,
 * then walks the levels by position. For each level, IsPaperLevelEdit compares the name and
 * accuracy and calls IsPaperChapterEdit, which compares that level's questions in order. With
 * isSave set, IsPaperChapterEdit also clears the questions' IsModify flags. IsQuestionEditStats
 * separately reports whether any question carries IsQuestionEdit.
 */
using RalmeNix.CommonUIControl.PropertyControl;
using RalmeNix.JsonModel.Paper;
using Question = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RalmeNix.Paper.Function
{
    /// <summary>
    /// 试卷编辑状态验证
    /// </summary>
    public class PaperEditValidate
    {

        /// <summary>
        /// 试卷判断  true 表示编辑 false表示未编辑
        /// </summary>
        /// <param name="oldPaper"></param>
        /// <param name="newPaper"></param>
        /// <returns></returns>
        public static bool IsPaperEdit(PaperModel oldPaperInfo, PaperModel newPaper, ObservableCollection<PropertyInfoModel> propertyInfoList, bool isGameValidate = false, bool isSave = true)
        {
            // Checks stop at the first difference found. oldPaperInfo.title must be non-null,
            // because Equals is called on it.
            if (!oldPaperInfo.title.Equals(newPaper.title))
                return true;
            // The game template is compared only when validating a game and both papers have one,
            // so a template that is only added or only removed is not treated as a change.
            if (isGameValidate && newPaper.gameTemplate != null && oldPaperInfo.gameTemplate != null && !oldPaperInfo.gameTemplate.templateId.Equals(newPaper.gameTemplate.templateId))
                return true;
            string shareValue = "";
            ResourcePropertyControl.GetProperty(propertyInfoList, PropertyFactorEnum.RangeFactor, ref shareValue);
            // Each property is compared with the value obtained from the property controls, not
            // with newPaper's field. A null old value counts as unchanged only when the new value
            // is empty: old null with new "" is unchanged, while old "" with new "x" is edited.
            if ((oldPaperInfo.share == null && !string.IsNullOrEmpty(shareValue)) || (oldPaperInfo.share != null && !oldPaperInfo.share.Equals(shareValue)))
                return true;
            string edition = "";
            ResourcePropertyControl.GetProperty(propertyInfoList, PropertyFactorEnum.SectionFactor, ref edition);
            if ((oldPaperInfo.paragraphId == null && !string.IsNullOrEmpty(edition)) || (oldPaperInfo.paragraphId != null && !oldPaperInfo.paragraphId.Equals(edition)))
                return true;

            string subject = "";
            ResourcePropertyControl.GetProperty(propertyInfoList, PropertyFactorEnum.SubjectFactor, ref subject);
            if ((oldPaperInfo.subjectId == null && !string.IsNullOrEmpty(subject)) || (oldPaperInfo.subjectId != null && !oldPaperInfo.subjectId.Equals(subject)))
                return true;

            string grade = "";
            ResourcePropertyControl.GetProperty(propertyInfoList, PropertyFactorEnum.GradeFactor, ref grade);
            if ((oldPaperInfo.grade == null && !string.IsNullOrEmpty(grade)) || (oldPaperInfo.grade != null && !oldPaperInfo.grade.Equals(grade)))
                return true;

            string term = "";
            ResourcePropertyControl.GetProperty(propertyInfoList, PropertyFactorEnum.TermFactor, ref term);
            if ((oldPaperInfo.term == null && !string.IsNullOrEmpty(term)) || (oldPaperInfo.term != null && !oldPaperInfo.term.Equals(term)))
                return true;

            // A null level list on either side, or a different level count, counts as edited.
            // Otherwise levels are paired by position.
            if (oldPaperInfo.paperLevelList != null && newPaper.paperLevelList != null && oldPaperInfo.paperLevelList.Count == newPaper.paperLevelList.Count)
            {
                for (int i = 0; i < newPaper.paperLevelList.Count; i++)
                {
                    if (IsPaperLevelEdit(oldPaperInfo.paperLevelList[i], newPaper.paperLevelList[i], oldPaperInfo.LevelQuestions, newPaper.LevelQuestions, isSave))
                        return true;
                }
            }
            else
                return true;
            return false;
        }

        /// <summary>
        /// 判断试题等级是否编辑
        /// </summary>
        /// <param name="oldPaperLevel"></param>
        /// <param name="newPaperLevel"></param>
        /// <returns></returns>
        public static bool IsPaperLevelEdit(PaperLevel oldPaperLevel, PaperLevel newPaperLevel, ObservableCollection<Question> oldLevelQuestionList, ObservableCollection<Question> newLevelQuestionList, bool isSave)
        {
            // The old level's levelName and accuracy must be non-null, because Equals is called on
            // them.
            if (!oldPaperLevel.levelName.Equals(newPaperLevel.levelName))
                return true;
            if (!oldPaperLevel.accuracy.Equals(newPaperLevel.accuracy))
                return true;
            // The questions of both papers are selected by the old level's levelOrder.
            if (IsPaperChapterEdit(oldLevelQuestionList, newLevelQuestionList, oldPaperLevel.levelOrder, isSave))
                return true;
            return false;
        }

        /// <summary>
        /// 判断试卷章是否发生编辑
        /// </summary>
        /// <param name="oldPaperChapter"></param>
        /// <param name="newPaperChapter"></param>
        /// <returns></returns>
        public static bool IsPaperChapterEdit(ObservableCollection<Question> oldLevelQuestionList, ObservableCollection<Question> newLevelQuestionList, string levelOrder, bool isSave)
        {
            if (oldLevelQuestionList != null && newLevelQuestionList != null)
            {
                List<Question> oldTmp = oldLevelQuestionList.Where(o => o.LevelId == levelOrder).ToList();
                List<Question> newTmp = newLevelQuestionList.Where(o => o.LevelId == levelOrder).ToList();
                // Question order matters, so the same questions in a different order count as
                // edited.
                if (newTmp.Count() == oldTmp.Count())
                {
                    bool isEditQuestion = false;
                    // The loop does not stop at the first difference, so when isSave is true every
                    // IsModify flag in this level is cleared. Levels after a difference already
                    // found in IsPaperEdit are never reached and keep their flags.
                    for (int i = 0; i < newTmp.Count(); i++)
                    {
                        if (oldTmp[i].questionid != newTmp[i].questionid || newTmp[i].IsModify)
                            isEditQuestion = true;
                        if (isSave)
                            newTmp[i].IsModify = false;
                    }
                    if (isEditQuestion)
                        return true;
                }
                else
                    return true;

            }
            else
                return true;
            return false;
        }
        /// <summary>
        /// 验证试卷是否编辑（是否编辑题目）
        /// </summary>
        /// <param name="paper"></param>
        /// <returns></returns>
        public static bool IsQuestionEditStats(PaperModel paper)
        {
            // A null or empty question list means no question was edited.
            if (paper.LevelQuestions != null && paper.LevelQuestions.Count > 0)
            {
                foreach (Question question in paper.LevelQuestions)
                {
                    if (question.IsQuestionEdit)
                        return true;
                }
            }
            return false;
        }
    }
}
