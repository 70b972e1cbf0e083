using ManagedWifi;

namespace Plugin_Set.Common
{
    /// <summary>
    /// 无线网络: a network in range of the adapter.
    /// </summary>
    public class WIFISSID
    {
        internal WlanInterface Interface { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// 信号强度 0..100
        /// </summary>
        public int SignalQuality { get; set; }

        public bool SecurityEnable { get; set; }

        /// <summary>
        /// 已保存密码
        /// </summary>
        public bool HasProfile { get; set; }

        public bool IsConnected { get; set; }

        public override string ToString()
        {
            return Name + (IsConnected ? " (已连接)" : "");
        }
    }
}
