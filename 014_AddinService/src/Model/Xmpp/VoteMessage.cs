/*
 * Three vote shapes. ItemList is one option with its text and sequence number, VoteMessage holds
 * the option list and the vote identifiers, and Root wraps one VoteMessage with a numeric message
 * time and type.
 */
using System.Collections.Generic;

namespace AddinService.Model.Xmpp
{
    public class ItemList
    {
        public string content { get; set; }

        public int sequenceNo { get; set; }
    }

    public class VoteMessage
    {
        public List<ItemList> itemList { get; set; }

        public int multipleChoice { get; set; }

        public string publishId { get; set; }

        public string questionId { get; set; }

        public string sourceType { get; set; }

        public string title { get; set; }

        public string voteId { get; set; }

        public string voteType { get; set; }
    }

    public class Root
    {

        /// <summary>
        /// This is int here, while ReceiveMessageInfo.messageTime is long.
        /// </summary>
        public int messageTime { get; set; }

        public int messageType { get; set; }

        public VoteMessage voteMessage { get; set; }
    }


}
