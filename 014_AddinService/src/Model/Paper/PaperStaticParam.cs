using System.Collections.Generic;
using RalmeNix.JsonModel.TaskRecord.getQuestionAnswer;

namespace AddinService.Model.Paper
{
    /// <summary>
    /// 课堂测试
    /// </summary>
    public class PaperStaticParam : StaticParamBase
    {

        /// <summary>
        /// 试卷级别列表，高中初中小学3级，为空，不在此页展示。
        /// </summary>
        public List<AllLevelResultInfo> PaperLevelList { get; set; }

        /// <summary>
        /// 题目级别列表，标准，较易，较难，困难。
        /// </summary>
        public AllQuestionResultNumInfo QuestionResultInfo { get; set; }

    }
}
