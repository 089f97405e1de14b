namespace RalmeNix.Courseware.Model
{
    /// <summary>
    /// Members take implicit values 0 to 3 in order, so reordering or inserting renumbers them.
    /// </summary>
    public enum ResouceViewType
    {
        /// <summary>
        /// 备课界面
        /// </summary>
        prepare,

        /// <summary>
        /// 备课预览界面
        /// </summary>
        prepareNullPrepareLog,

        /// <summary>
        /// 授课界面
        /// </summary>
        teach,

        /// <summary>
        /// 详情界面
        /// </summary>
        deatail,
    }
}
