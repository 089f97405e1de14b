/*
 * Bottom tool tabs numbered 0 to 9 in order; S_Preparation is zero and so the default value.
 */
using System;

namespace AddinService.Enum
{
    /// <summary>
    /// 底部工具标签
    /// </summary>
    public enum Tabs
    {
        S_Preparation = 0,
        S_AnalyzeCenter =1,
        S_Exam=2,
        S_AppCenter =3,
        S_Notice=4,
        None=5,
        AiHomeTab = 6,
        Lesson = 7,
        集体备课 = 8,
        HomeWork = 9,
    }
}
