/*
 * Request fields for compared question results. userIdList and the single userId are independent
 * properties, and every field is a string.
 */
using System.Collections.Generic;

namespace AddinService.Model.Xmpp
{
    public class GetComparedQuestionResultReq
    {
        public string publishId { get; set; }

        public string questionId { get; set; }

        public string parentQuestionId { get; set; }

        public List<string> userIdList { get; set; }

        public string userId { get; set; }

        public string randomSelect { get; set; }
    }
}
