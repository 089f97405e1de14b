using MelroRex.LaunchUtils;

namespace CliperService.CliperService
{
    /// <summary>
    /// 标志类型
    /// </summary>
    public enum MarkType
    {
        /// <summary>
        /// The numeric values are fixed explicitly, and the error type sits at 99, apart from the
        /// ordered 0 to 17 range.
        /// </summary>
        E_99异常类型 = 99,
        N_00一般文本 = 0,
        N_01试卷标题 = 1,
        N_02答卷部分 = 2,
        N_03答案小节 = 3,
        N_04客观标志 = 4,
        N_05主观标志 = 5,
        N_06分割标志 = 6,
        N_07题型分组 = 7,
        N_08听力提示 = 8,
        N_09阅读提示 = 9,
        Q_10小题干开头 = 10,
        Q_11题干开头 = 11,
        Q_12选择项目 = 12,
        Q_13后接填答 = 13,
        Q_14后接选答 = 14,
        Q_15后接解析 = 15,
        Q_16后接分数 = 16,
        Q_17后接难度 = 17,
        /// <summary>
        /// Checks of the add-in's manual style buttons (MarkService.CheckMarkType): option, answer,
        /// analysis, score, difficulty and question-stem forms.
        /// </summary>
        LOC_X = 18,
        ANS_P1 = 19,
        ANS_WhiteFond = 20,
        NOT_P1 = 21,
        SOC_Score = 22,
        DIF_Dif = 23,
        QUE_Tittle_num = 24,
        QUE_Tittle_NUM = 25,
    }

    /// <summary>
    /// 节点类型
    /// </summary>
    public enum NodeType
    {
        N_00DocRoot = 0,
        /// <summary>
        /// The document root under the name DocNode checks, so the root spans every node.
        /// </summary>
        N_00素材macthNew = N_00DocRoot,
        N_01QuesRoot = 1,
        N_02AnsRoot = 2,
        N_03TitleRagne = 3,
        N_04SectionRagne = 4,
        N_05QueType = 5,
        N_06ListingMation = 6,
        N_07ReadingMation = 7,
        N_08ReadingSorc = 8,
        N_09QueRange = 9,
        N_10QueItem = 10,
        N_11CommonAnswer = 11,
        N_12ChoiceAnswer = 12,
        N_13Note = 13,
        N_14Score = 14,
        N_15Comprehensive = 15,
        N_16Difficulty = 16,
        /// <summary>
        /// UnKnown is -1 so that it stays outside the numbered 0 to 16 node types.
        /// </summary>
        UnKnown = -1
    }

    /// <summary>
    /// The values step by 10, and each member carries a Chinese and an English display name through
    /// attributes; Unkown is the default at -1.
    /// </summary>
    public enum QueType
    {
        /// <summary>
        /// 未知类型,即默认
        /// </summary>
        [EnumDescription("未知")]
        [EnglishEnumDescription("Unknown")]
        Unkown = -1,
        /// <summary>
        /// 选择题
        /// </summary>
        [EnumDescription("选择题")]
        [EnglishEnumDescription("Choice")]
        SingleChoice = 0,

        /// <summary>
        /// 多选题
        /// </summary>
        [EnumDescription("多选题")]
        [EnglishEnumDescription("Multiple-choice")]
        MulitChoice = 10,

        /// <summary>
        /// 判断题
        /// </summary>
        [EnumDescription("判断题")]
        [EnglishEnumDescription("Judge")]
        Judge = 20,

        /// <summary>
        /// 填空题
        /// </summary>
        [EnumDescription("填空题")]
        [EnglishEnumDescription("Fill Blank")]
        Blank = 30,

        /// <summary>
        /// 简答题
        /// </summary>
        [EnumDescription("简答题")]
        [EnglishEnumDescription("Short Answer")]
        ShortAnswer = 40,

        /// <summary>
        /// 综合题
        /// </summary>
        [EnumDescription("综合题")]
        [EnglishEnumDescription("Comprehensive")]
        Comprehensive = 50
    }
}
