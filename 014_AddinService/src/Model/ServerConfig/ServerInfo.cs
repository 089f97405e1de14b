namespace AddinService.Model.ServerConfig
{
    /// <summary>
    /// 服务连接参数实体类
    /// </summary>
    public class ServerInfo
    {
        /// <summary>
        ///  平台简称
        /// </summary>
        public string ServerPortal { get; set; }

        /// <summary>
        /// tomcat ip端口
        /// </summary>
        public string Portal { get; set; }

        /// <summary>
        ///  tomcat外网ip端口
        /// </summary>
        public string Portal_WAN { get; set; }

    }
}
