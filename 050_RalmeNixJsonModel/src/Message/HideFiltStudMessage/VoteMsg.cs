/*
 * Holds two static string message-type values: releasing a vote, hiding selected students.
 */
namespace RalmeNix.JsonModel.Message.HideFiltStudMessage {
    /// <summary>
    /// 协议MessageType
    /// </summary>
    public class VoteMsg {

        public static string ReleaseVote = "RELEASEVOTE";
        public static string HideSelectStudent = "HideSelectStudent";
    }
}
