/*
 * Student has value 0 and code "1"; Teacher has value 1 and code "2".
 */
using MelroRex.LaunchUtils;
namespace RalmeNix.JsonModel.Other.PrepareLogin
{
    public enum UserTypeEnum
    {
        [EnumDescription("1")]
        Student,
        [EnumDescription("2")]
        Teacher
    }
}
