using AddinService.Enum.Resource;
using System;

namespace AddinService.EventArgs.Resource
{
    /// <summary>
    /// 资源开始加载环境变化
    /// </summary>
    public class ResourceLoadingArgs : System.EventArgs
    {
        /// <summary>
        /// 加载进程
        /// </summary>
        public ResourceProcessName LoadingProcess { get; set; }
    }
}
