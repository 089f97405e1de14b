/*
 * Values follow declaration order, from Information at 0 to Success at 9. None is 6, so
 * default(MessageImage) is Information.
 */
namespace RalmeNix.UIResources.Enums
{
    /// <summary>
    /// 消息框中的图标
    /// </summary>
    public enum MessageImage
    {
        Information,               
        
        Error,               
        
        Question,                  
        
        Warn,

        // Names the callers use.
        Attention,
        Exclamation,
        None,
        Popup,
        Prompt,
        Success,
    }
}
