/*
 * Factory exposing the task record service as a property.
 */
using RalmeNix.Core.Interface.Addin;

namespace AddinService.Interface.TaskRecord
{
    /// <summary>
    /// 开放给iwb的接口
    /// </summary>
    public interface ITaskRecordServiceFactory : IServiceFactoryBase
    {
        ITaskRecordService TaskRecordService { get; }
    }
}
