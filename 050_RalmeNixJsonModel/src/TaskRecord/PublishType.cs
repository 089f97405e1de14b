/*
 * Exercise has value 0 and code "1", Homework has value 1 and code "2", and Game has value 2 and
 * code "5".
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.TaskRecord
{
    public enum PublishType
    {
        [EnumDescription("1")]
        Exercise,
        [EnumDescription("2")]
        Homework,
        [EnumDescription("5")]
        Game
    }
}
