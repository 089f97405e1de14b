namespace RalmeNix.UIResources.Enums
{
    /// <summary>
    /// 消息框中的选项
    /// </summary>
    public enum MsgButton
    {
        /// <summary>
        /// Members are implicitly numbered in order, so reordering changes stored or compared
        /// values.
        /// </summary>
        YesNoCancel,
        YesNo,
        Close,
        OK,
        OkCancel,
        /// <summary>
        /// 无按钮，定时关闭方式
        /// </summary>
        None,
        /// <summary>
        /// 导入冲突的时候使用
        /// </summary>
        ImportReplaceCancel,
        /// <summary>
        /// 替换和撤销
        /// </summary>
        CoverCancel,
        /// <summary>
        /// 退出和撤销
        /// </summary>
        SureQuitOrCancel,
        /// <summary>
        /// 删除和取消
        /// </summary>
        DelOrCancel,

        // Names the callers use.
        AllButton,
        BtnSure,
        Cancel,
        Confirm,
        ErrorClose,
        OKCancelYes,
        OKCancleRetry,
        OKNo,
        OkNoCancle,
        RightBtn,
        SaveButton,
        Sure,
        Warning,
        Yes,
    }

    /// <summary>
    /// 消息框中的结果
    /// </summary>
    public enum MsgResult
    {
        /// <summary>
        /// Cancel is 0 and thus the default value of an unset MsgResult.
        /// </summary>
        Cancel,
        Yes,
        No,
        OK,
        /// <summary>
        /// 功能冲突是替换
        /// </summary>
        Cover,
        /// <summary>
        /// 点击关闭
        /// </summary>
        Close,
        /// <summary>
        /// 删除
        /// </summary>
        Del,

        // Names the callers use.
        Button1,
        Missing,
        None,
        RightBtn,
    }
}
