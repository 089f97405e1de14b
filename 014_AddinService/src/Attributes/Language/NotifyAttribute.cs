using System;

namespace AddinService.Attributes.Language
{
    /// <summary>
    /// 附加属性
    /// </summary>
    public class NotifyAttribute : Attribute
    {
    }
}
