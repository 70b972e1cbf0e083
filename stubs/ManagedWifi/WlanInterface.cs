// Stand-in for ManagedWifi's WlanInterface (Windows Native Wifi): a simulated adapter that sees two networks,
// "StandIn-Open" (open) and "StandIn-Secure" (WPA2, key "12345678"); a connect succeeds with the right key.
using System.Collections.Generic;
using System.Linq;

namespace ManagedWifi
{
    /// <summary>One wireless adapter.</summary>
    public class WlanInterface
    {
        private readonly List<WlanAvailableNetwork> _networks = new List<WlanAvailableNetwork>
        {
            new WlanAvailableNetwork { Ssid = "StandIn-Open", SecurityEnabled = false, SignalQuality = 80 },
            new WlanAvailableNetwork { Ssid = "StandIn-Secure", SecurityEnabled = true, SignalQuality = 60, Key = "12345678" }
        };

        private readonly HashSet<string> _profiles = new HashSet<string>();

        public WlanInterface(string description)
        {
            InterfaceDescription = description;
        }

        public string InterfaceDescription { get; private set; }

        /// <summary>The network connected to, or null.</summary>
        public string CurrentConnection { get; private set; }

        /// <summary>The networks in range.</summary>
        public WlanAvailableNetwork[] GetAvailableNetworkList()
        {
            foreach (var n in _networks)
            {
                n.HasProfile = _profiles.Contains(n.Ssid);
            }
            return _networks.ToArray();
        }

        /// <summary>Connects to ssid with key (ignored for open networks or saved profiles); a success saves the profile.</summary>
        public bool Connect(string ssid, string key)
        {
            var network = _networks.FirstOrDefault(n => n.Ssid == ssid);
            if (network == null || (network.SecurityEnabled && !_profiles.Contains(ssid) && network.Key != key))
            {
                return false;
            }
            _profiles.Add(ssid);
            CurrentConnection = ssid;
            return true;
        }

        public void Disconnect()
        {
            CurrentConnection = null;
        }
    }
}
