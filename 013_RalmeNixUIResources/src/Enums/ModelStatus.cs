/*
 * Values follow declaration order: Model is 0, Modeless is 1, and the caller names run from
 * APPNORUSUALLY at 2 to Yes at 33. Inserting a member anywhere but the end shifts every later
 * number. None is 19, so default(ModelStatus) is Model.
 */
namespace RalmeNix.UIResources.Enums
{
    /// <summary>
    /// 窗体模式常用的
    /// </summary>
    public enum ModelStatus
    {
        /// <summary>
        /// 模式对话窗体
        /// </summary>
        Model,
        /// <summary>
        /// 非模式对话窗体
        /// </summary>
        Modeless,

        // Names the callers use.
        APPNORUSUALLY,
        CenterMin,
        Change,
        Close,
        Edit,
        Flight,
        Free,
        General,
        HiddenTaskbar,
        Idle,
        INFOMSG,
        InitialModel,
        Maximum,
        ModelDialog,
        ModelN,
        ModelUnFreeze,
        NoChanged,
        None,
        Normal,
        Null,
        Ok,
        OnlyCloseBtn,
        OnlyPopup,
        Original,
        Readonly,
        Return,
        Show,
        ShowModalDialog,
        TopMost,
        UnknowEvent,
        WindowModel,
        Yes,
    }
}
