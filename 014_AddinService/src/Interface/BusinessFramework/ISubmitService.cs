/*
 * Declares a disposable queue of SyncTask work with Start, Enqueue, Stop and a completion check.
 * isRetry defaults to false.
 */
using System;
using AddinService.Model.BusinessModel;

namespace AddinService.Interface.BusinessFramework
{
    public interface ISubmitService:IDisposable
    {
        void Start();
        void Enqueue(SyncTask business, bool isRetry = false);
        bool IsSyncCompleted();
        void Stop();
        string FilterLocalResource(string json);
    }
}
