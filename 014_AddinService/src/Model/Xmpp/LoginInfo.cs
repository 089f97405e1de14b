/*
 * Nine string fields describing a login's class, schedule, subject and user, carried as the
 * loginInfo part of OpenFileMessage.
 */
namespace AddinService.Model.Xmpp
{
    public class LoginInfo
    {
        public string classId { get; set; }

        public string className { get; set; }

        public string loginId { get; set; }

        public string scheduleId { get; set; }

        public string subjectName { get; set; }

        public string subjecteId { get; set; }

        public string userId { get; set; } 

        public string userName { get; set; }

        public string portraitUrl { get; set; }
    }
}
