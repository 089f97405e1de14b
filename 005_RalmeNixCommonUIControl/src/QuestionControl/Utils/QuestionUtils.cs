/*
 * Decides whether a question, based on its typelevel, can be used for intelligent practice
 * testing. Single-choice, multiple-choice, judgement and blank types pass; 单个客观题 passes only with
 * an automark flag of "1". For 复合大题 and 主观大题, the child list must be non-empty and every child
 * must pass the child check. A null question, an empty typelevel or any other type gives false.
 */
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using MelroRex.LaunchUtils;
using AddinService.Enum.Question;

namespace RalmeNix.CommonUIControl.QuestionControl.Utils
{
    public class QuestionUtils
    {
        /// <summary>
        /// 检测试题或小问是否支持智能练测
        /// </summary>
        /// <param name="question"></param>
        /// <returns></returns>
        public static bool CheckIsSupportIntelligenceLearnTest(Question question)
        {
            if (question == null) return false;
            if (string.IsNullOrEmpty(question.typelevel)) return false;
            // The typelevel string is turned into QuestionTypeLevelEnum through
            // EnumUtils.StringToEnum, and the switch acts on the result.
            var enumType = EnumUtils.StringToEnum<QuestionTypeLevelEnum>(question.typelevel);
            switch (enumType)
            {
                case QuestionTypeLevelEnum.SingQuestion:
                case QuestionTypeLevelEnum.MultipleQuestion:
                case QuestionTypeLevelEnum.JudgeQuestion:
                case QuestionTypeLevelEnum.BlankQuestion:
                    return true;
                case QuestionTypeLevelEnum.单个客观题:
                    // Only the exact value "1" passes; any other non-empty value returns false.
                    if (!string.IsNullOrEmpty(question.isautomark) && question.isautomark == "1")return true;
                    return false;
                case QuestionTypeLevelEnum.复合大题:
                case QuestionTypeLevelEnum.主观大题:
                    if (CollectionUtils.IsEmpty(question.childquestionlist))
                        return false;
                    foreach (var childquestionlist in question.childquestionlist)
                    {
                        // One child that fails makes the whole question fail. Example: three
                        // children where the second is 主观大题 returns false, because the child check
                        // has no composite branch.
                        if (!CheckChildCheckIsSupportIntelligenceLearnTest(childquestionlist))
                        {
                            return false;
                        }
                    }
                    return true;
            }
            return false;
        }
        /// <summary>
        /// 检测小问是否支持智能练测
        /// </summary>
        /// <param name="childquestionlist"></param>
        /// <returns></returns>
        private static bool CheckChildCheckIsSupportIntelligenceLearnTest(Childquestionlist childquestionlist)
        {
            if (childquestionlist == null) return false;
            if (string.IsNullOrEmpty(childquestionlist.typelevel)) return false;
            // Children are checked with the same basic types and automark rule (read from
            // isAutoMark), but composite types are not accepted at this level.
            var enumType = EnumUtils.StringToEnum<QuestionTypeLevelEnum>(childquestionlist.typelevel);
            switch (enumType)
            {
                case QuestionTypeLevelEnum.SingQuestion:
                case QuestionTypeLevelEnum.MultipleQuestion:
                case QuestionTypeLevelEnum.JudgeQuestion:
                case QuestionTypeLevelEnum.BlankQuestion:
                    return true;
                case QuestionTypeLevelEnum.单个客观题:
                    if (!string.IsNullOrEmpty(childquestionlist.isAutoMark) && childquestionlist.isAutoMark == "1") return true; 
                    return false; ;
            }
            return false;
        }
    }
}
