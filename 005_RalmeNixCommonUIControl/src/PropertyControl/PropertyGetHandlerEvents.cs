namespace RalmeNix.CommonUIControl.PropertyControl
{
    /// <summary>
    /// 方法
    /// </summary>
    /// <param name="shareRange">共享范围</param>
    /// <param name="strSection">学段</param>
    /// <param name="strGrade">年级</param>
    /// <param name="strTerm">学期</param>
    /// <param name="strSubject">学科</param>
    public delegate void PropertGetAction(string shareRange, string strSection, string strGrade, string strTerm, string strSubject);
        
}
