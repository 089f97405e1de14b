/*
 * Declares the screen-cast setting enums: preset kind, bitrate, frame rate, quality level and
 * resolution. Each member carries Chinese text in EnumDescription. Every member except the preset
 * kinds also carries English text in EnglishEnumDescription. The preset kinds' EnumDescription
 * holds their own number as a string. For all but P1, casting a member to int yields the kbps,
 * fps, level or pixel height itself.
 */
using System;
using MelroRex.LaunchUtils;

namespace AddinService.Enum.ScreenCast
{
    /// <summary>
    /// 推送设置类型
    /// </summary>
    public enum ScreenCastSettingType
    {
        /// <summary>
        /// 推荐（默认）
        /// </summary>
        [EnumDescription("1")]
        Default = 1,
        /// <summary>
        /// 高清
        /// </summary>
        [EnumDescription("2")]
        HighDefinition = 2,
        /// <summary>
        /// 自定义
        /// </summary>
        [EnumDescription("3")]
        Custom = 3,
    }

    /// <summary>
    /// 推送码率
    /// </summary>
    public enum ScreenCastBitrateType
    {
        /// <summary>
        /// Names do not follow the values: OneThousand is 300 kbps, OneThousandAndTwoHundred 400,
        /// OneThousandAndFiveHundred 800 and TwoThousand 1000; only ThreeThousand matches.
        /// </summary>
        [EnglishEnumDescription("300kbps(480P Recommend)")]
        [EnumDescription("300kbps（480P推荐）")]
        OneThousand = 300,

        [EnglishEnumDescription("400kbps(720P Recommend)")]
        [EnumDescription("400kbps（720P推荐）")]
        OneThousandAndTwoHundred = 400,

        [EnglishEnumDescription("800kbps")]
        [EnumDescription("800kbps")]
        OneThousandAndFiveHundred = 800,

        [EnglishEnumDescription("1000kbps")]
        [EnumDescription("1000kbps")]
        TwoThousand = 1000,

        [EnglishEnumDescription("3000kbps")]
        [EnumDescription("3000kbps")]
        ThreeThousand = 3000,
    }

    /// <summary>
    /// 推送帧率
    /// </summary>
    public enum ScreenCastFrameRateType
    {
        /// <summary>
        /// Values are frames per second, from 2 (labelled for slides) to 20.
        /// </summary>
        [EnglishEnumDescription("2fps(Slide)")]
        [EnumDescription("2fps（幻灯片）")]
        Two = 2,

        [EnglishEnumDescription("6fps(Recommend)")]
        [EnumDescription("6fps（推荐）")]
        Six = 6,

        [EnglishEnumDescription("10fps")]
        [EnumDescription("10fps")]
        Ten = 10,

        [EnglishEnumDescription("15fps")]
        [EnumDescription("15fps")]
        Fifteen = 15,

        [EnglishEnumDescription("20fps")]
        [EnumDescription("20fps")]
        Twenty = 20
    }

    /// <summary>
    /// 推送质量
    /// </summary>
    public enum ScreenCastQualityType
    {
        /// <summary>
        /// Levels run 1 to 9 with no gaps; per the labels, 1 is the most blurred, 9 the clearest
        /// and 4 recommended.
        /// </summary>
        [EnglishEnumDescription("Level1(Vaguest)")]
        [EnumDescription("等级1（最模糊）")]
        Level1 = 1,

        [EnglishEnumDescription("Level2")]
        [EnumDescription("等级2")]
        Level2 = 2,

        [EnglishEnumDescription("Level3")]
        [EnumDescription("等级3")]
        Level3 = 3,

        /// <summary>
        /// The blank line before Level4 does not detach these attributes; they still apply to
        /// Level4.
        /// </summary>
        [EnglishEnumDescription("Level4(Recommend)")]
        [EnumDescription("等级4（推荐）")]

        Level4 = 4,

        [EnglishEnumDescription("Level5")]
        [EnumDescription("等级5")]
        Level5 = 5,

        [EnglishEnumDescription("Level6")]
        [EnumDescription("等级6")]
        Level6 = 6,

        [EnglishEnumDescription("Level7")]
        [EnumDescription("等级7")]
        Level7 = 7,

        [EnglishEnumDescription("Level8")]
        [EnumDescription("等级8")]
        Level8 = 8,

        [EnglishEnumDescription("Level9(Clearest)")]
        [EnumDescription("等级9（最清晰）")]
        Level9 = 9
    }

    /// <summary>
    /// 推送分辨率
    /// </summary>
    public enum ScreenCastResolutionType
    {
        /// <summary>
        /// Each value is the vertical pixel count named in its label.
        /// </summary>
        [EnglishEnumDescription("360P")]
        [EnumDescription("360P")]
        P360 = 360,

        [EnglishEnumDescription("480P")]
        [EnumDescription("480P")]
        P480 = 480,

        [EnglishEnumDescription("720P(Recommend)")]
        [EnumDescription("720P（推荐）")]
        P720 = 720,

        [EnglishEnumDescription("1080P")]
        [EnumDescription("1080P")]
        P1080 = 1080,

        /// <summary>
        /// P1 is 10000, far above the heights before it, and per its label means matching the
        /// screen's own resolution, so it cannot be read as a height like the others.
        /// </summary>
        [EnglishEnumDescription("1:1(Consistent with screen resolution)")]
        [EnumDescription("1:1（与屏幕分辨率一致）")]
        P1 = 10000
    }
}
