/*
 * Declares four attributes that tag model classes, properties or fields with a flag or an enum
 * value. Each one only stores what it is given, and each parameterless constructor supplies a
 * default.
 */
using RalmeNix.JsonModel.Enum;
using System;


namespace RalmeNix.JsonModel.Attributes
{
    /// <summary>
    /// 是否忽略富文本转换【有此属性的gridview单元格不进行对象解析】
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IgnoreRichTextAttribute : Attribute
    {
        public bool IsIgnore { get; set; }
        public IgnoreRichTextAttribute(bool isIgnore)
        {
            IsIgnore = isIgnore;
        }
        /// <summary>
        /// The parameterless form sets IsIgnore to true, so writing the attribute without arguments
        /// turns the flag on; pass false to state the opposite explicitly.
        /// </summary>
        public IgnoreRichTextAttribute()
        {
            IsIgnore = true;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class OperateConverterAttribute : Attribute
    {
        public InterfaceResoureType ResoureType { get; set; }

        public OperateConverterAttribute()
        {
            ResoureType = InterfaceResoureType.None;
        }

    }

    /// <summary>
    /// AllowMultiple lets one property or field carry several of these tags; a tag written without
    /// a named argument stands for ResourceID.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public class DBResourceReqAttribute : Attribute
    {
        public DBResourceReqType DbResourceReqType { get; set; }

        public DBResourceReqAttribute()
        {
            DbResourceReqType = DBResourceReqType.ResourceID;
        }
    }

    /// <summary>
    /// 转换特定格式
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class RichTextAttribute : Attribute
    {
        public bool IsRichText { get; set; }
        public RichTextAttribute(bool isRichText)
        {
            IsRichText = isRichText;
        }
        /// <summary>
        /// As with IgnoreRichText, the bare attribute means true; AllowMultiple is false, so a
        /// property holds at most one.
        /// </summary>
        public RichTextAttribute()
        {
            IsRichText = true;
        }
    }
}
