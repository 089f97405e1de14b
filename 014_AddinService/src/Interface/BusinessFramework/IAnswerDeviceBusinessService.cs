/*
 * Declares class-scoped handling of answer devices: starting a class from a context, finishing it,
 * mapping student ids and device ids both ways, counting students and resetting a list.
 */
using AddinService.Interface.Context;

namespace AddinService.Interface.BusinessFramework
{
    public interface IAnswerDeviceBusinessService
    {
        void StartClass(IContext context);

        void FinishClass();

        string GetDeviceIdByStudentId(string studentId);

        int GetStudentsCount();

        string GetStudentIdByDeviceId(string deviceId);

        void ResetWriteList();
    }
}
