/*
 * Declares the exam center service, which returns its view as a UserControl, and the factory that
 * supplies it.
 */
using System.Windows;
using System.Windows.Controls;
using RalmeNix.Core.Interface.Addin;

namespace AddinService.Interface.ExamCenter
{
    //考试中心
    public interface IExamCenterService
    {
        /// <summary>
        /// 显示考试中心
        /// </summary>  
        UserControl ShowExamCenterControl(); 
    }

    /// <summary>
    /// The service factory for exam centers.
    /// </summary>
    public interface IExamCenterServiceFactory : IServiceFactoryBase
    {
        IExamCenterService GetExamCenterService();
    }
}
