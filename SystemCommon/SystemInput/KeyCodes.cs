namespace SystemInput
{
    /// <summary>
    /// 虚拟键码 (Windows virtual-key codes) for KeyboardAPI.KeyClick.
    /// </summary>
    public enum KeyCodes : byte
    {
        ENTER = 0x0D,
        ESC = 0x1B,
        F2 = 0x71,
        F3 = 0x72
    }
}
