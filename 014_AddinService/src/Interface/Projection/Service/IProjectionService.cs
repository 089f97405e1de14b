namespace AddinService.Interface.Projection.Service
{
    /// <summary>
    /// Anything that must react to the end of class.
    /// </summary>
    public interface IFinishClass
    {
        /// <summary>
        /// Called when the class ends.
        /// </summary>
        void FinishClass();
    }

    /// <summary>
    /// Student screen projection.
    /// </summary>
    public  interface IProjectionService
    {
        /// <summary>
        /// Set the ports before StartClass.
        /// </summary>
        void SetPort(int projectionPort, int videoPort);

        /// <summary>
        /// Pair each call with FinishClass.
        /// </summary>
        void StartClass();

        /// <summary>
        /// 结束上课触发
        /// </summary>
        void FinishClass();

        /// <summary>
        /// 开始投影
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="userName"></param>
        void StartNoSubmitProjection(string userId, string userName);

        /// <summary>
        /// 结束投影
        /// </summary>
        void EndNoSubmitProjection();

        /// <summary>
        /// Returns how many projections are active.
        /// </summary>
        int GetProjectionCount();
    }
}
