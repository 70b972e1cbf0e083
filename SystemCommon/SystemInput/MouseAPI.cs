using System.Runtime.InteropServices;

namespace SystemInput
{
    /// <summary>
    /// 鼠标: moves the mouse pointer.
    /// </summary>
    public static class MouseAPI
    {
        [DllImport("user32.dll")]
        public static extern bool SetCursorPos(int x, int y);
    }
}
