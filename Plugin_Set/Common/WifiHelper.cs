using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ManagedWifi;

namespace Plugin_Set.Common
{
    /// <summary>
    /// 无线网络 (Native Wifi): the networks in range, connect and disconnect.
    /// </summary>
    public class WifiHelper
    {
        private static readonly WlanClient Client = new WlanClient();

        /// <summary>
        /// Reads the networks in range of the first adapter.
        /// </summary>
        public WifiHelper()
        {
            var wlan = Client.Interfaces.FirstOrDefault();
            Ssids = wlan == null
                ? new List<WIFISSID>()
                : wlan.GetAvailableNetworkList().Select(n => new WIFISSID
                {
                    Interface = wlan,
                    Name = n.Ssid,
                    SignalQuality = n.SignalQuality,
                    SecurityEnable = n.SecurityEnabled,
                    HasProfile = n.HasProfile,
                    IsConnected = wlan.CurrentConnection == n.Ssid
                }).OrderByDescending(x => x.SignalQuality).ToList();
        }

        public List<WIFISSID> Ssids { get; private set; }

        /// <summary>
        /// Whether the machine has a Wi-Fi adapter.
        /// </summary>
        public static bool CheckWifiInterface()
        {
            try
            {
                return Client.Interfaces.Length > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Connects in the background: notify gets End=false while connecting, then End=true with the Result.
        /// </summary>
        public static void Connect(WIFISSID ssid, string password, EventHandler<WifiEventArgs> notify)
        {
            notify(ssid, new WifiEventArgs { End = false, Reason = "正在连接 " + ssid.Name });
            Task.Factory.StartNew(() =>
            {
                bool ok = ssid.Interface.Connect(ssid.Name, password);
                ssid.IsConnected = ok;
                notify(ssid, new WifiEventArgs { End = true, Result = ok, Reason = ok ? "连接成功" : "连接失败" });
            });
        }

        public static void Disconnect(WIFISSID ssid)
        {
            ssid.Interface.Disconnect();
            ssid.IsConnected = false;
        }
    }
}
