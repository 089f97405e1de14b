/*
 * Carries an error message to show and its window's stay time, which the constructor defaults to
 * 5000 milliseconds.
 */
namespace AddinService.Model.Runtime
{
    public class RuntimeErrorInfo
    {
        /// <summary>
        /// 站外错误信息.
        /// </summary>
        public string ErrorMessage;

        /// <summary>
        /// 错误信息窗口驻留时间. (单位为毫秒).
        /// </summary>
        public int ErrorStayTime;

        public RuntimeErrorInfo()
        {
            ErrorStayTime = 5000;
        }
    }
}
