/*
 * Runs a resource job on a BackgroundWorker and re-raises its callbacks as resource events.
 * RunAsync starts the worker. Its DoWork callback raises DoWork on the worker thread with the
 * arguments given to the constructor, and the handler's returned CompletedEventArgs is kept in a
 * field. When the worker finishes, that kept result is merged with the worker's own error and
 * result and raised through WorkerCompleted. Progress is forwarded as an empty ProgressEventArgs.
 * Cancel only raises DoCancel, and stopping the work is left to its handlers.
 */
using System.ComponentModel;
using AddinService.EventArgs.Resource;
using AddinService.EventHandler.Resource;

namespace AddinService.Component.Resource
{
    public class ResourceWorker
    {
        readonly ResourceEventArgsBase _resourceEventArgs;
        /// <summary>
        /// Written on the worker thread by OnDoWork and read in the completion callback. It is not
        /// reset between runs, so a run whose DoWork has no subscriber reports the previous run's
        /// values, or fresh defaults on the first run.
        /// </summary>
        CompletedEventArgs _completedEventArgs;
        readonly BackgroundWorker _worker;

        /// <summary>
        /// 异步任务开始
        /// </summary>
        public event ResourceDoWordEventHandler DoWork;

        /// <summary>
        /// 进度改变
        /// </summary>
        public event ResourceProgressEventHandler ProgressChanged;

        /// <summary>
        /// 异步任务完成
        /// </summary>
        public event ResourceCompletedEventHandler WorkerCompleted;

        /// <summary>
        /// 工作取消
        /// </summary>
        public event CancelEventHandler DoCancel;

        /// <summary>
        /// 推送中的线程处理资源下载信息需要
        /// 在nonpush中处理 非资源中的线程调用
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnDoWork(ResourceEventArgsBase e)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // null check and the call cannot cause a null invocation.
            ResourceDoWordEventHandler doWork = DoWork;
            if (doWork != null)
            {
                // With several subscribers, invoking the multicast delegate returns only the last
                // handler's result.
                _completedEventArgs = doWork(this, e);
            }
        }

        /// <summary>
        /// 进度改变事件
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnProgressChanged(ProgressEventArgs e)
        {
            ResourceProgressEventHandler progressChanged = ProgressChanged;
            if (progressChanged != null)
                progressChanged(this, e);
        }

        /// <summary>
        /// 工作完成
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnWorkerCompleted(CompletedEventArgs e)
        {
            ResourceCompletedEventHandler workerCompleted = WorkerCompleted;
            if (workerCompleted != null)
                workerCompleted(this, e);
        }       

        /// <summary>
        /// 工作取消
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnDoCancel(CancelEventArgs e)
        {
            CancelEventHandler doCancel = DoCancel;
            if (doCancel != null)
                doCancel(this, e);
        }

        /// <summary>
        /// 异步进行任务
        /// </summary>
        public void RunAsync()
        {
            // The handlers are detached before being attached, so each is attached only once.
            // Calling RunAsync while the worker is still busy makes BackgroundWorker throw.
            _worker.DoWork -= WorkerOnDoWork;
            _worker.ProgressChanged -= WorkerOnProgressChanged;
            _worker.RunWorkerCompleted -= WorkerOnRunWorkerCompleted;
            _worker.DoWork += WorkerOnDoWork;
            _worker.ProgressChanged += WorkerOnProgressChanged;
            _worker.RunWorkerCompleted += WorkerOnRunWorkerCompleted;
            _worker.RunWorkerAsync();
        }

        /// <summary>
        /// 异步任务取消
        /// </summary>
        public bool Cancel()
        {
            var cancelEventArgs = new CancelEventArgs()
            {
                Cancel = true
            };

            OnDoCancel(cancelEventArgs);

            // Returns true whatever the DoCancel handlers do with the Cancel flag.
            return true;
        }

        /// <summary>
        /// 实例化资源工具包
        /// </summary>
        /// <param name="e"></param>
        public ResourceWorker(ResourceEventArgsBase e)
        {
            _resourceEventArgs = e;
            // WorkerReportsProgress is on, so progress reports are accepted; cancellation support
            // is left off.
            _worker = new BackgroundWorker() { WorkerReportsProgress = true};
        }

        #region woker事件
        /// <summary>
        /// 工作事件完成 新建的线程调用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="runWorkerCompletedEventArgs"></param>
        private void WorkerOnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
        {
            // Error is tested first because reading Result of a failed run throws. With an error
            // or no result the message is empty.
            string message = runWorkerCompletedEventArgs.Error != null || runWorkerCompletedEventArgs.Result == null?"" : runWorkerCompletedEventArgs.Result.ToString();
            var completedEventArgs = _completedEventArgs ?? new CompletedEventArgs();

            // A non-empty ErrorMessage from the DoWork handler wins over the worker's message. For
            // example, a handler message "timeout" is kept even when Result has text, while an
            // empty one falls back to that text. ExceptionInfo always comes from the worker.
            var args = new CompletedEventArgs()
            {
                ExceptionInfo = runWorkerCompletedEventArgs.Error,
                ErrorMessage = string.IsNullOrEmpty(completedEventArgs.ErrorMessage) ?
                               message : completedEventArgs.ErrorMessage,
                IsSuccess = completedEventArgs.IsSuccess,
                ResourceInfo = completedEventArgs.ResourceInfo
            };
            
            OnWorkerCompleted(args);
        }

        /// <summary>
        /// 工作进度改变 目前认为点播 真实下载进度是不能够获取
        /// 为资源中的进度下载信息需要
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="progressChangedEventArgs"></param>
        private void WorkerOnProgressChanged(object sender, ProgressChangedEventArgs progressChangedEventArgs)
        {
            // The percentage and user state of the worker's progress are not copied into the new
            // arguments.
            var args =new ProgressEventArgs()
            {
               
            };

            OnProgressChanged(args);
        }

        /// <summary>
        /// 工作开始，并创建一个新线程以保证不影响其他线程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="doWorkEventArgs"></param>
        private void WorkerOnDoWork(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            // The DoWorkEventArgs are ignored. The handler receives the arguments passed to the
            // constructor, and its return value is kept instead of setting Result.
            OnDoWork(_resourceEventArgs);     
        }
        #endregion
    }
}
