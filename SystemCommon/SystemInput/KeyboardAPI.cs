using System.Runtime.InteropServices;
using System.Threading;

namespace SystemInput
{
    /// <summary>
    /// 模拟键盘: sends a key to the window that has the keyboard focus.
    /// </summary>
    public static class KeyboardAPI
    {
        private const uint KEYEVENTF_KEYUP = 0x0002;

        [DllImport("user32.dll")]
        private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, System.UIntPtr dwExtraInfo);

        /// <summary>
        /// Presses and releases the virtual key vk.
        /// </summary>
        public static void KeyClick(int vk)
        {
            keybd_event((byte)vk, 0, 0, System.UIntPtr.Zero);
            Thread.Sleep(10);
            keybd_event((byte)vk, 0, KEYEVENTF_KEYUP, System.UIntPtr.Zero);
        }
    }
}
