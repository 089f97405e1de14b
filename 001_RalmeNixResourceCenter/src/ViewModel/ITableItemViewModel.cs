namespace RalmeNix.ResourceCenter.ViewModel
{
    /// <summary>
    /// 表格条目viewModel接口
    /// </summary>
    interface ITableItemViewModel
    {
        /// <summary>
        /// 条目被选中
        /// </summary>
        void ItemSelected(string itemNo);
    }
}
