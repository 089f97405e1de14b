namespace IxbeRa.CliperService
{
    /// <summary>
    /// 文档模板树节点的类型（一般文本，试卷标题，答卷部分，答案小节，客观标志）
    /// </summary>
    public enum NodeType
    {
        /// <summary>
        /// DocNode.pType holds these. AddNodeStyleMark trims N_09QueRange and N_15Comprehensive
        /// ranges before marking them.
        /// </summary>
        N_00DocRoot = 0,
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
        N_12ChoiceAnswer =  12 ,
        N_13Note = 13,
        N_14Score =14,
        N_15Comprehensive= 15,
        N_16Difficulty =16,
        UnKnown = -1,
        /// <summary>
        /// The earlier names DocNode and NodeRangeUntils use for the root and a question's parts;
        /// same values as the names above (as 044 reads them).
        /// </summary>
        E_0根结点 = N_00DocRoot,
        N_10ChoiceItem = N_10QueItem,
        N_11ComAbstract = N_11CommonAnswer,
        N_12Analysis = N_12ChoiceAnswer,
        N_13Answer = N_13Note,
    }
}
