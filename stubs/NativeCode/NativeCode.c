/* Stand-in for NativeCode.dll, the platform's native anti-cheat library (SystemCommon.NativeCodeHelper).
   Build: gcc -shared -fPIC -o NativeCode.dll.so NativeCode.c (or as NativeCode.dll with a Windows compiler).
   Loader_DllIsRunning answers 1 while a cheat loader is loaded; this stand-in knows of none and answers 0. */
int Loader_DllIsRunning(void)
{
    return 0;
}
