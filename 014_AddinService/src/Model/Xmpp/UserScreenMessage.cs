/*
 * Screen-capture request data. All six properties are strings, so position and flag arrive as text
 * and must be parsed or compared as strings.
 */
namespace AddinService.Model.Xmpp
{
    public class UserScreenMessage
    {
        public string ip { get; set; }

        public string userId { get; set; }

        public string teacherId { get; set; }

        public string userName { get; set; }

        /// <summary>
        /// 需要截屏的学生排在第几位
        /// </summary>
        public string position { get; set; }

        /// <summary>
        /// 1屏幕监控,2是单个截屏 3课堂反馈截图
        /// </summary>
        public string flag { get; set; }
    }
}
