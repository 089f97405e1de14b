using AddinService.Interface.PrepareLesson;

namespace RalmeNix.PrepareLesson
{
    /// <summary>
    /// Addin服务工厂
    /// </summary>
    public class PrepareLessonServiceFactory : IPrepareLessonServiceFactory
    {
    }
}
