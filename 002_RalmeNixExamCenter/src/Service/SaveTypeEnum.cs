namespace RalmeNix.ExamCenter.Service
{
    /// <summary>
    /// Tells apart the ways a paper can be saved or shown.
    /// </summary>
    public enum SaveTypeEnum
    {
        Save = 0,  //保存
        SaveAs = 1,//另存为
        Release = 2,//发布
        Preview = 3,  //预览
    }
}
