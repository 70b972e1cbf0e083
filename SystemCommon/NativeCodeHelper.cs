using System.Runtime.InteropServices;

namespace SystemCommon
{
    /// <summary>
    /// 反作弊: the platform's native anti-cheat library (NativeCode.dll, stand-in in stubs/NativeCode).
    /// </summary>
    public static class NativeCodeHelper
    {
        /// <summary>
        /// 1 while a cheat loader DLL is loaded on the machine; entering a room or starting an online game is then refused.
        /// </summary>
        [DllImport("NativeCode.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Loader_DllIsRunning();
    }
}
