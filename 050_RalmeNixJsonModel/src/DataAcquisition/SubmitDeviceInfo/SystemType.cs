/*
 * Device operating systems, each tagged with its code string: IOS "1", Android "2", Windows "3".
 * The enum values themselves run from 0 to 2.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.DataAcquisition.SubmitDeviceInfo
{
    public enum SystemType
    {
        [EnumDescription("1")]
        IOS,
        [EnumDescription("2")]
        Android,
        [EnumDescription("3")]
        Windows
    }

}
