using System;
using AddinService.Enum;

namespace AddinService.Model
{
    /// <summary>
    /// 代理服务器信息
    /// </summary>
    public class ProxyInfo
    {
        /// <summary>
        /// Every string starts out empty and not null, so callers can read fields before a proxy
        /// has been set up.
        /// </summary>
        public ProxyInfo()
        {
            this.Type = ProxyType.None;
            this.Address = string.Empty;
            this.Port = string.Empty;
            this.UserName = string.Empty;
            this.Password = string.Empty;
            this.Domain = string.Empty;
        }
        /// <summary>
        /// 代理服务器类型
        /// </summary>
        public ProxyType Type { get; set; }

        /// <summary>
        /// 代理服务器地址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 代理服务器端口
        /// </summary>
        public string Port { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Domain（仅用于NTLM认证）
        /// </summary>
        public string Domain { get; set; }

    }
}
