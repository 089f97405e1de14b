using System;

namespace MelroRex.LaunchUtils
{
    /// <summary>The text an enum member stands for (sent to the server, shown, stored).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumDescriptionAttribute : Attribute
    {
        public EnumDescriptionAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; private set; }
    }

    /// <summary>The English text of an enum member, read by <see cref="EnumUtils.EnumToEnglishString"/>.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnglishEnumDescriptionAttribute : Attribute
    {
        public EnglishEnumDescriptionAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; private set; }
    }

    /// <summary>The label shown for an enum member, read by <see cref="EnumUtils.DisplayToString"/>.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumDisplayAttribute : Attribute
    {
        public EnumDisplayAttribute(string display)
        {
            Display = display;
        }

        public string Display { get; private set; }
    }

    /// <summary>Whether a resource of this kind has to be downloaded, read by <see cref="EnumUtils.IsNeedDownload"/>.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumNeedDownloadAttribute : Attribute
    {
        public EnumNeedDownloadAttribute(bool needDownload)
        {
            NeedDownload = needDownload;
        }

        public bool NeedDownload { get; private set; }
    }

    /// <summary>Whether the details of this kind have to be queried, read by <see cref="EnumUtils.IsNeedQueryDetails"/>.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumNeedQueryDetailsAttribute : Attribute
    {
        public EnumNeedQueryDetailsAttribute(bool needQueryDetails)
        {
            NeedQueryDetails = needQueryDetails;
        }

        public bool NeedQueryDetails { get; private set; }
    }
}
