/*
 * Factory returning the lesson service.
 */
using AddinService.Interface.Lesson.Service;
using RalmeNix.Core.Interface.Addin;

namespace AddinService.Interface.Lesson
{
    public interface ILessonServiceFactory : IServiceFactoryBase
    {
        ILessonService GetLessonService();
    }
}
