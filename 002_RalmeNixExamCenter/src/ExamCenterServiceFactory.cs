/*
 * Supplies the exam center service: each GetExamCenterService call returns a new ExamCenterService
 * instance.
 */
using RalmeNix.Core.Interface.Addin;
using RalmeNix.ExamCenter.Service;
using AddinService.Interface.ExamCenter;

namespace RalmeNix.ExamCenter
{
    public class ExamCenterServiceFactory : IExamCenterServiceFactory
    {
        public AddinService.Interface.ExamCenter.IExamCenterService GetExamCenterService()
        {
            return new ExamCenterService();
        }
    }
}
