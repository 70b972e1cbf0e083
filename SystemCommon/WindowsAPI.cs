using System;
using System.Runtime.InteropServices;

namespace SystemCommon
{
    /// <summary>
    /// Win32 window functions.
    /// </summary>
    public static class WindowsAPI
    {
        /// <summary>
        /// Queues a message (e.g. WM_KEYDOWN 0x0100, WM_KEYUP 0x0101) for the window and returns at once.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, uint msg, uint wParam, uint lParam);
    }
}
