/*
 * Gives the native handle of the WPF main window, cached after the first lookup, and reports
 * whether Windows is 64-bit from the pointer size or a WOW64 check.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace AndroidCommon
{
    public class SystemUtility
    {
        private static IntPtr _mainHWND;

        public static IntPtr MainHWND
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Zero means not fetched yet. The handle is read through the dispatcher because
                // MainWindow belongs to the UI thread. A window without a handle yields zero, so
                // the lookup runs again on the next call.
                if (_mainHWND == IntPtr.Zero)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        _mainHWND = new WindowInteropHelper(Application.Current.MainWindow).Handle;
                    }));
                }

                return _mainHWND;
            }
        }

        [DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Winapi)]
        static extern bool IsWow64Process([In] IntPtr proc, ref bool isWow);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Is64BitOS()
        {
            // An 8-byte pointer means a 64-bit process, which needs a 64-bit OS. A 4-byte pointer
            // needs the WOW64 check.
            return IntPtr.Size == 8 || (IntPtr.Size == 4 && is32BitProcessOn64BitProcessor());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool is32BitProcessOn64BitProcessor()
        {
            bool isWow64 = false;

            try
            {
                IsWow64Process(Process.GetCurrentProcess().Handle, ref isWow64);
            }
            catch
            {
                // Any failure of the native call counts as not WOW64, so the OS is reported as
                // 32-bit.
                isWow64 = false;
            }

            return isWow64;
        }


    }
}
