/*
 * Creates the question editor control for a type code, mapping each of "1" through "9" to one
 * question class.
 */
using RalmeNix.Question.View.QuestionEditControl.ItemControl;

namespace RalmeNix.Question.View.QuestionEditControl.Items
{
    public static class ControlFactory
    {
        public static ControlBase CreateQuestion(string type)
        {
               ControlBase question;
            // Codes are matched as exact strings, so a value such as "08" or " 8" goes to the
            // default case.
            switch (type)
            {
                case "1":  //单选题
                    question = new SingleChoice();
                    break;
                case "2":  //多选题
                    question = new MultipleChoice();
                    break;
                case "3":  //判断题
                    question = new JudgeChoice();
                    break;
                case "4":  //填空题
                    question = new BlankFilling();
                    break;
                case "5":  //简答题
                    question = new ShortAnswer();
                    break;
                case "6":  //听力理解
                    question = new ListeningComprehension();
                    break;
                case "7":  //阅读理解
                    question = new ReadingComprehension();
                    break;
                case "8":  //连线题
                    question = new ConnectionQuestion();
                    break;
                case "9":  //语音回答题
                    question = new VoiceQuestion();
                    break;
                // Any unmatched code, including null, gives a single-choice editor, so this method
                // never returns null.
                default:
                    question = new SingleChoice();
                    break;
            }
            return question;
        }
    }
}
