namespace RalmeNix.CustomControls.SaveAs
{
    /// <summary>
    /// How the save-as dialog was closed.
    /// </summary>
    public enum SaveAsStatus
    {
        /// <summary>
        /// 取消或关闭
        /// </summary>
        Cancel,

        /// <summary>
        /// 确定
        /// </summary>
        Confirm,

        /// <summary>
        /// 自定义按钮
        /// </summary>
        Other,

        // The names callers compare with for the same two results.
        OK = Confirm,
        Ok = Confirm,
        Sure = Confirm,
        Success = Confirm,
        ConfirmOk = Confirm,
        Default = Confirm,
        ConfirmSelfDefine = Other
    }
}
