using System;

namespace AddinService.Interface.Runtime
{
    /// <summary>
    /// 业务阶段任务调度接口
    /// </summary>
    public interface IProgramService : IDisposable
    {
        /// <summary>
        /// 初始化阶段
        /// </summary>
        /// <param name="errorMessage">返回错误信息</param>
        /// <returns>初始化成功OR失败</returns>
        bool Init(out string errorMessage);

        /// <summary>
        /// 加载阶段
        /// </summary>
        /// <param name="errorMessage">返回加载阶段的错误信息</param>
        /// <returns>加载成功Or失败</returns>
        bool Loading(out string errorMessage);
        
        /// <summary>
        /// 登录阶段
        /// </summary>
        /// <param name="errorMessage">返回登录阶段的错误信息</param>
        bool Login(out string errorMessage);

        /// <summary>
        /// 退出阶段
        /// </summary>
        /// <param name="errorMessage">返回退出阶段的错误信息</param>
        bool LoginOut(out string errorMessage);

        /// <summary>
        /// 结束阶段
        /// </summary>
        /// <param name="errorMessage">返回结束阶段的错误信息</param>
        bool Exit(out string errorMessage);
    }
}
