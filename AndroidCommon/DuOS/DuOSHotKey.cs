/*
 * Registers system-wide hot keys and routes each press back to its object. Register passes a null
 * window handle, so Windows posts WM_HOTKEY to the registering thread's message queue. The first
 * Register also hooks ComponentDispatcher.ThreadFilterMessage, which looks up the message's wParam
 * in a static map from Id to object. Registering therefore belongs on a thread that runs a WPF
 * dispatcher loop.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Windows.Interop;

namespace AndroidCommon.DuOS
{
    /// <summary>
    /// A system-wide hot key (RegisterHotKey on the UI thread's message queue); the action runs
    /// on the UI thread when the key is pressed, whichever window has the focus.
    /// </summary>
    public class DuOSHotKey
    {
        private const int WmHotKey = 0x0312;
        /// <summary>
        /// Shared by every instance and created by the first Register; it stays null until then,
        /// which Unregister checks.
        /// </summary>
        private static Dictionary<int, DuOSHotKey> _hotKeys;

        [DllImport("user32.dll")]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32.dll")]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        public Key Key { get; private set; }

        public KeyModifier KeyModifiers { get; private set; }

        public Action<DuOSHotKey> Action { get; private set; }

        public int Id { get; private set; }

        public DuOSHotKey(Key k, KeyModifier keyModifiers, Action<DuOSHotKey> action, bool register = true)
        {
            Key = k;
            KeyModifiers = keyModifiers;
            Action = action;
            if (register)
            {
                Register();
            }
        }

        public bool Register()
        {
            var virtualKeyCode = KeyInterop.VirtualKeyFromKey(Key);
            // Id packs the modifiers above the virtual-key code, so Ctrl (2) with the A key (0x41)
            // gives 0x20041; the same key and modifiers always give the same Id.
            Id = virtualKeyCode + ((int)KeyModifiers * 0x10000);
            var result = RegisterHotKey(IntPtr.Zero, Id, (uint)KeyModifiers, (uint)virtualKeyCode);
            if (_hotKeys == null)
            {
                _hotKeys = new Dictionary<int, DuOSHotKey>();
                ComponentDispatcher.ThreadFilterMessage += ThreadFilterMessage;
            }
            // The object is mapped whatever RegisterHotKey returned, and a later object with the
            // same combination replaces it in the map.
            _hotKeys[Id] = this;
            return result;
        }

        public void Unregister()
        {
            if (_hotKeys != null && _hotKeys.Remove(Id))
            {
                UnregisterHotKey(IntPtr.Zero, Id);
            }
        }

        private static void ThreadFilterMessage(ref MSG msg, ref bool handled)
        {
            DuOSHotKey hotKey;
            // WM_HOTKEY carries the registered Id in wParam; setting handled makes later filters
            // skip the message.
            if (!handled && msg.message == WmHotKey && _hotKeys.TryGetValue((int)msg.wParam, out hotKey))
            {
                hotKey.Action?.Invoke(hotKey);
                handled = true;
            }
        }
    }

    /// <summary>
    /// Modifier keys of a hot key, as RegisterHotKey takes them.
    /// </summary>
    [Flags]
    public enum KeyModifier
    {
        None = 0x0000,
        Alt = 0x0001,
        Ctrl = 0x0002,
        Shift = 0x0004,
        Win = 0x0008
    }
}
