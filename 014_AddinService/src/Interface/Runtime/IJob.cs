using System.Threading;

namespace AddinService.Interface.Runtime
{
    /// <summary>
    /// 工作接口。工作实现都继承此接口
    /// </summary>
    public abstract class IJob
    {
        /// <summary>
        /// 是否在工作时间内
        /// </summary>
        /// <returns>在工作时间内返回true,否则返回false。</returns>
        public abstract bool IsInDuration();

        /// <summary>
        /// 得到工作名字
        /// </summary>
        /// <returns>工作名字</returns>
        public abstract string GetName();

        /// <summary>
        /// 做工作
        /// </summary>
        public abstract void DoJob();

        /// <summary>
        /// 工作是否重复
        /// </summary>
        /// <returns>重复返回true,否则返回false。</returns>
        public abstract bool IsRepeatable();

        /// <summary>
        /// 工作的间隔时间。
        /// </summary>
        /// <returns>重复间隔时间</returns>
        public abstract int GetRepetitionIntervalTime();

        /// <summary>
        /// 执行工作
        /// </summary>
        /// <remarks>
        /// 默认只执行一次，如果需要重复执行，子类覆盖IsRepeatable方法并 GetRepetitionIntervalTime方法。
        /// </remarks>
        public void ExecuteJob()
        {
            // A repeatable job never returns from ExecuteJob, so it must run on a dedicated thread
            // and never on the UI thread.
            if (this.IsRepeatable())
            {                      
                while (true)
                {
                    // The duration check runs on every pass. Outside the duration, the job still
                    // sleeps and checks again later.
                    if (this.IsInDuration())
                    {
                        // An exception from DoJob is not caught here, so it leaves the loop and
                        // ends all further repetitions.
                        this.DoJob();
                    }                   

                    // The interval is in milliseconds, for example 5000 means one pass every 5 s
                    // plus the DoJob run time. -1 blocks forever, and other negative values throw.
                    Thread.Sleep(this.GetRepetitionIntervalTime());
                }
            }
            else
            {
                // A non-repeatable job runs once and ignores IsInDuration.
                this.DoJob();
            }
        }

        /// <summary>
        /// 返回此job的参数
        /// </summary>
        /// <returns>参数</returns>
        public virtual object GetParameters()
        {
            // Defaults to no parameters; subclasses override this method to supply them.
            return null;
        }
    }
}
