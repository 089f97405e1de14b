namespace RalmeNix.CommonUIControl.QuestionControl.Core
{
    /// <summary>
    /// Chinese numerals naming the levels of a paper: Enum.Parse of a level number gives its numeral
    /// (1 → 一), written after the "GlobalLanguage_Layer" text (002, 036, 058 name the first level so).
    /// </summary>
    public enum Numeral
    {
        零, 一, 二, 三, 四, 五, 六, 七, 八, 九, 十
    }
}
