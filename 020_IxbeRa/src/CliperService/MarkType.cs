namespace IxbeRa.CliperService
{
    /// <summary>
    /// 段落标记匹配模式（一般文本，试卷标题，答卷部分，答案小节，客观标志）
    /// </summary>
    public enum MarkType
    {
        /// <summary>
        /// 段落标记匹配模式class为99时，说明段落出现异常，，这时方便以后扩展程序
        /// </summary>
        E_99异常类型 = 99,
        /// <summary>
        /// AddOrModify uses the first four characters of these names, such as "N_00", in its
        /// regex, so the prefixes must keep that shape.
        /// </summary>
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
        Q_10小题干开头 =10,
        Q_11题干开头 = 11,
        Q_12选择项目 = 12,
        Q_13后接填答 = 13,
        Q_14后接选答 = 14,
        Q_15后接解析 = 15,
        Q_16后接分数 = 16,
        Q_17后接难度 = 17,
        /// <summary>
        /// The earlier names of Q_13–Q_17 that ParagraphMark still reads; same values, so a
        /// paragraph's mark is handled as in 044.
        /// </summary>
        Q_13简答要求 = Q_13后接填答,
        Q_14难度系数 = Q_14后接选答,
        Q_15分数 = Q_15后接解析,
        Q_16主题 = Q_16后接分数,
        Q_17一行一空 = Q_17后接难度,
        /// <summary>
        /// Checks of the Word add-in's manual style buttons, named in the shared Rules.xml (as in 044).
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
}
