using System.Linq;
using System.Net.NetworkInformation;

namespace RalmeNix.Utils
{
    /// <summary>Free local ports, read from this machine's open listeners.</summary>
    public static class SocketUtils
    {
        /// <summary>The first port from <paramref name="startPort"/> on that no TCP listener or connection uses.</summary>
        public static int GetFirstAvailablePort(int startPort)
        {
            var properties = IPGlobalProperties.GetIPGlobalProperties();
            var used = properties.GetActiveTcpListeners().Select(endPoint => endPoint.Port)
                .Concat(properties.GetActiveTcpConnections().Select(connection => connection.LocalEndPoint.Port))
                .ToList();
            return FirstFree(startPort, used.Contains);
        }

        /// <summary>The first port from <paramref name="startPort"/> on that no UDP listener uses.</summary>
        public static int GetFirstAvailablePort1(int startPort)
        {
            var used = IPGlobalProperties.GetIPGlobalProperties().GetActiveUdpListeners().Select(endPoint => endPoint.Port).ToList();
            return FirstFree(startPort, used.Contains);
        }

        private static int FirstFree(int startPort, System.Func<int, bool> isUsed)
        {
            for (var port = startPort; port <= 65535; port++)
            {
                if (!isUsed(port))
                {
                    return port;
                }
            }
            return -1;
        }
    }
}
