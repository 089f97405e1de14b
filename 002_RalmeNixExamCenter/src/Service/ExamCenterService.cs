/*
 * Answers the platform's request for the exam center's UI by returning a new ExamList control on
 * each call; no instance is reused.
 */
using System.Windows.Controls;
using AddinService.Interface.ExamCenter;
using RalmeNix.ExamCenter.View;

namespace RalmeNix.ExamCenter.Service
{
    /// <summary>
    /// 考试服务类
    /// 对于点击了考试中心菜单之后的响应比如显示考试界面、退出考试界面
    /// </summary>
    public class ExamCenterService:IExamCenterService
    {
        /// <summary>
        /// 显示考试中心界面元素操作UserControl
        /// </summary>
        /// <returns>返回考试页面UserControl</returns>
        public UserControl ShowExamCenterControl()
        {
            return new ExamList();
        }
    }
}
