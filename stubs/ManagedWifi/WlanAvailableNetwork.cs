// Stand-in for ManagedWifi's available-network entry (Windows Native Wifi).
namespace ManagedWifi
{
    /// <summary>A network in range.</summary>
    public class WlanAvailableNetwork
    {
        public string Ssid { get; set; }

        public bool SecurityEnabled { get; set; }

        /// <summary>0..100</summary>
        public int SignalQuality { get; set; }

        /// <summary>Whether a profile (saved key) exists for it.</summary>
        public bool HasProfile { get; set; }

        internal string Key { get; set; }
    }
}
