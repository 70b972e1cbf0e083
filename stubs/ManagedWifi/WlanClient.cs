// Stand-in for ManagedWifi's WlanClient (Windows Native Wifi): one simulated adapter on this machine.
namespace ManagedWifi
{
    /// <summary>The Wi-Fi client: the machine's wireless adapters.</summary>
    public class WlanClient
    {
        private static readonly WlanInterface[] Simulated = { new WlanInterface("Stand-in Wireless Adapter") };

        /// <summary>The adapters (one simulated adapter).</summary>
        public WlanInterface[] Interfaces
        {
            get { return Simulated; }
        }
    }
}
