/*
 * Implements the task-record service factory interface. Its TaskRecordService property builds a
 * fresh TaskRecordService on every read, so two reads give two distinct objects.
 */
using AddinService.Interface.TaskRecord;
using RalmeNix.Core.Interface.Addin;

namespace RalmeNix.TaskRecord
{
    internal class TaskRecordServiceFactory : ITaskRecordServiceFactory
    {
        #region ITaskRecordServiceFactory 成员

        public AddinService.Interface.TaskRecord.ITaskRecordService TaskRecordService
        {
            get { return new RalmeNix.TaskRecord.Service.TaskRecordService(); }
        }
        #endregion

       
    }
}
