namespace AddinService.Model.Ratio
{
    /// <summary>
    /// 学生选中模型
    /// </summary>
    public class ChoiceStudentModel
    {
        /// <summary>
        /// 点击对比老师编号
        /// </summary>
        public string PutID { get; set; }

        /// <summary>
        /// 点击对方学生Id
        /// </summary>
        public string SelStudentID { get; set; }

        /// <summary>
        /// 发送对比请求学生Id
        /// </summary>
        public string RatioStudentID { get; set; }
    }
}
