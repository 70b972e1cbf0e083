/*
 * Declares user32 functions for finding, showing and focusing windows and for posting messages to
 * them, plus GetLastInputTime, which turns GetLastInputInfo's tick of the last input into an idle
 * time.
 */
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

        /// <summary>
        /// The sequential layout matches the Win32 struct's two 32-bit fields.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }

        [DllImport("user32.dll")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        /// <summary>
        /// Milliseconds since the last keyboard or mouse input.
        /// </summary>
        public static long GetLastInputTime()
        {
            // cbSize must hold the struct's size (8 bytes) before the call.
            var info = new LASTINPUTINFO { cbSize = (uint)Marshal.SizeOf(typeof(LASTINPUTINFO)) };
            if (!GetLastInputInfo(ref info))
            {
                // A failed call reads as no idle time at all.
                return 0;
            }
            // Both values are 32-bit millisecond tick counts that wrap, and unchecked uint
            // subtraction keeps the gap right across a wrap: a tick of 100 after input at
            // 4294967196 gives 200.
            return unchecked((uint)Environment.TickCount - info.dwTime);
        }

        /// <summary>
        /// The ANSI form gives the handle as an int, while FindWindowW gives an IntPtr; both give
        /// zero when no window matches.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindowW(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        [DllImport("user32.dll")]
        public static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool IsWindow(IntPtr hWnd);

        /// <summary>
        /// nCmdShow: 0 hides, 9 restores.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern void SwitchToThisWindow(IntPtr hWnd, bool fAltTab);
    }
}
