using RalmeNix.Core.Interface.Addin;

namespace AddinService.Interface.PrepareLesson
{
    /// <summary>
    /// 备课服务工厂
    /// </summary>
    public interface IPrepareLessonServiceFactory : IServiceFactoryBase
    {
    }
}
