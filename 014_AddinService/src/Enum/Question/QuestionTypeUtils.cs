/*
 * Provides IsObjective for two server answer models, with the same rule in both overloads. Null is
 * not objective. Single choice, multiple choice, true/false and matching levels are objective. A
 * fill-in-the-blank level counts only when isAutoMark is "1", and everything else is not
 * objective. Each check compares the model's field with EnumUtils.EnumToString of a
 * QuestionTypeLevelEnum member, so the rule has to be changed in both overloads together.
 */
using RalmeNix.JsonModel.Paper.QuestionAnswerStats;
using RalmeNix.JsonModel.TaskRecord.getQuestionAnswer;
using MelroRex.LaunchUtils;

namespace AddinService.Enum.Question
{
    public static class QuestionTypeUtils
    {
        /// <summary>
        /// 客观题
        /// </summary>
        /// <param name="question"></param>
        /// <returns></returns>
        public static bool IsObjective(this GetQuestionAnswerStatsResp.Question question)
        {
            // Being an extension method, this can be called on a null reference; it returns false
            // instead of throwing.
            if (question == null)
            {
                return false;
            }

            if (object.Equals(question.typeLevel,
                EnumUtils.EnumToString(QuestionTypeLevelEnum.SingQuestion)) ||
                object.Equals(question.typeLevel,
                EnumUtils.EnumToString(QuestionTypeLevelEnum.MultipleQuestion)) ||
                object.Equals(question.typeLevel,
                EnumUtils.EnumToString(QuestionTypeLevelEnum.JudgeQuestion)) ||
                object.Equals(question.typeLevel,
                EnumUtils.EnumToString(QuestionTypeLevelEnum.ConnectionQuestion)))
            {
                return true;
            }

            // isAutoMark must be exactly the string "1"; "0", null or any other text make a blank
            // question non-objective.
            if (object.Equals(question.typeLevel,
                EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion)) &&
                question.isAutoMark == "1")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        ///  客观题
        /// </summary>
        /// <param name="question"></param>
        /// <returns></returns>
        public static bool IsObjective(this AllQuestionResultNumInfo question)
        {
            // Same checks as the other overload, reading questionType instead of typeLevel.
            if (question == null)
            {
                return false;
            }

            if (object.Equals(question.questionType,
                EnumUtils.EnumToString(QuestionTypeLevelEnum.SingQuestion)) ||
                object.Equals(question.questionType,
                EnumUtils.EnumToString(QuestionTypeLevelEnum.MultipleQuestion)) ||
                object.Equals(question.questionType,
                EnumUtils.EnumToString(QuestionTypeLevelEnum.JudgeQuestion)) ||
                object.Equals(question.questionType,
                EnumUtils.EnumToString(QuestionTypeLevelEnum.ConnectionQuestion)))
            {
                return true;
            }

            if (object.Equals(question.questionType,
                EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion)) &&
                question.isAutoMark == "1")
            {
                return true;
            }
            return false;
        }
    }
}
