using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace MelroRex.LaunchUtils
{
    /// <summary>This machine's network cards, read locally (no traffic is sent).</summary>
    public static class NetWorkUtils
    {
        /// <summary>The IPv4 address of the first working card that is not the loopback; empty without one.</summary>
        public static string CurrentIPAddressClearText
        {
            get
            {
                var address = WorkingCards()
                    .SelectMany(card => card.GetIPProperties().UnicastAddresses)
                    .Select(unicast => unicast.Address)
                    .FirstOrDefault(ip => ip.AddressFamily == AddressFamily.InterNetwork);
                return address == null ? string.Empty : address.ToString();
            }
        }

        /// <summary>Whether a network card is connected.</summary>
        public static bool InternetConnectionAvailable
        {
            get { return NetworkInterface.GetIsNetworkAvailable(); }
        }

        /// <summary>The hardware address of the first working card as 12 upper-case hex digits; empty without one.</summary>
        public static string GetFirstNetWorkCardMac()
        {
            var card = WorkingCards().FirstOrDefault(c => c.GetPhysicalAddress().GetAddressBytes().Length > 0);
            return card == null ? string.Empty : card.GetPhysicalAddress().ToString();
        }

        private static NetworkInterface[] WorkingCards()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(card => card.OperationalStatus == OperationalStatus.Up
                               && card.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .ToArray();
        }
    }
}
