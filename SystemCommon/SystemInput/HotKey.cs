/*
 * Registers a system-wide key combination with Windows for one WPF window and turns its WM_HOTKEY
 * messages into the OnHotKey event. The constructor hooks the window's message procedure and then
 * registers the key; UnRegHotKey undoes both. The window must already have a handle, since it is
 * read once at construction and HwndSource.FromHwnd needs it to find the window.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace SystemInput
{
    /// <summary>
    /// A system-wide hot key registered on a window (RegisterHotKey); OnHotKey is raised on the
    /// window's thread when it is pressed, until UnRegHotKey.
    /// </summary>
    public class HotKey
    {
        private const int WmHotKey = 0x0312;
        /// <summary>
        /// Each instance takes the next id from this shared counter, so several hot keys on one
        /// window are told apart by wParam.
        /// </summary>
        private static int _nextId = 0xB000;
        private readonly IntPtr _handle;
        private readonly int _id;
        private readonly HwndSource _source;

        [DllImport("user32.dll")]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32.dll")]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        public delegate void OnHotkeyEventHandeler();

        public event OnHotkeyEventHandeler OnHotKey;

        /// <summary>
        /// Values are RegisterHotKey's modifier bits and may be combined; for example, Ctrl | Shift
        /// is 0x6.
        /// </summary>
        [Flags]
        public enum KeyFlags
        {
            Alt = 0x1,
            Ctrl = 0x2,
            Shift = 0x4,
            Win = 0x8
        }

        /// <summary>
        /// Virtual-key codes.
        /// </summary>
        public enum Keys
        {
            A = 0x41,
            B = 0x42
        }

        public HotKey(Window window, KeyFlags control, Keys key)
        {
            _handle = new WindowInteropHelper(window).Handle;
            _source = HwndSource.FromHwnd(_handle);
            _id = _nextId++;
            _source.AddHook(WndProc);
            RegisterHotKey(_handle, _id, (uint)control, (uint)key);
        }

        public void UnRegHotKey()
        {
            UnregisterHotKey(_handle, _id);
            _source.RemoveHook(WndProc);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // wParam carries the id given at registration, so messages for other HotKey instances
            // on the same window are passed by.
            if (msg == WmHotKey && (int)wParam == _id)
            {
                OnHotKey?.Invoke();
                // Setting handled keeps later hooks and the window procedure from also seeing this
                // hot key.
                handled = true;
            }
            return IntPtr.Zero;
        }
    }
}
