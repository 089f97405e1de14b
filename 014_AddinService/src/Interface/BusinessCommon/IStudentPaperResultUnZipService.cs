using System.Collections.Generic;
using RalmeNix.JsonModel.Paper.GetPaperInfo;

namespace AddinService.Interface.BusinessCommon
{
    /// <summary>
    /// 学生的试卷结果解压
    /// </summary>
    public interface IStudentPaperResultUnZipService
    {
        /// <summary>
        /// 获取我的答案
        /// </summary>
        /// <param name="content">题目内容</param>
        /// <param name="questionType">题目类型</param>
        /// <param name="isAutoMark">是否是自动批阅</param>
        /// <param name="isStudentAnswerCompared">是否是学生答案</param>
        /// <returns>增加过后的内容</returns>
        string GetMyStudentAnswer(string content, string questionType, string isAutoMark, bool isStudentAnswerCompared=false);

        /// <summary>
        /// 解析学生的答案
        /// </summary>
        /// <param name="myAnswers">我的答案集合</param>
        /// <param name="questionType">题目类型</param>
        /// <param name="isAutoMark">自动批阅</param>
        /// <returns>学生答案</returns>
        List<Answer> AnalysisStudentResultContent(List<Answer> myAnswers, string questionType,string isAutoMark);
        /// <summary>
        /// 替换科学字符
        /// </summary>
        /// <param name="content">富文本内容</param>
        /// <returns>替换科学字符后富文本内容</returns>
        string ReplaceScienceWord(string content);
    }
}
