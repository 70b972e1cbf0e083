/*
 * Mirrors the XInput state structures field for field in sequential layout, so XInputGetState can
 * fill them directly. It also gives names to the bits of the button word.
 */
using System.Runtime.InteropServices;

namespace SystemInput
{
    /// <summary>
    /// XINPUT_STATE: the packet number changes whenever the pad's state does.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct XInputState
    {
        public int PacketNumber;
        public XInputGamepad Gamepad;
    }

    /// <summary>
    /// XINPUT_GAMEPAD: buttons as bits, triggers 0..255, sticks -32768..32767.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct XInputGamepad
    {
        /// <summary>
        /// Each set bit is one held button, as named in ButtonFlags.
        /// </summary>
        public ushort wButtons;
        public byte bLeftTrigger;
        public byte bRightTrigger;
        public short sThumbLX;
        public short sThumbLY;
        public short sThumbRX;
        public short sThumbRY;

        /// <summary>
        /// Returns true only when every bit in buttonFlags is set. With a combined mask such as A|B
        /// = 0x3000, both buttons must be down. A mask of 0 always yields true.
        /// </summary>
        public bool IsButtonPressed(int buttonFlags)
        {
            return (wButtons & buttonFlags) == buttonFlags;
        }
    }

    /// <summary>
    /// XINPUT_GAMEPAD button bits.
    /// </summary>
    public static class ButtonFlags
    {
        public const int XINPUT_GAMEPAD_DPAD_UP = 0x0001;
        public const int XINPUT_GAMEPAD_DPAD_DOWN = 0x0002;
        public const int XINPUT_GAMEPAD_DPAD_LEFT = 0x0004;
        public const int XINPUT_GAMEPAD_DPAD_RIGHT = 0x0008;
        public const int XINPUT_GAMEPAD_START = 0x0010;
        public const int XINPUT_GAMEPAD_BACK = 0x0020;
        public const int XINPUT_GAMEPAD_LEFT_THUMB = 0x0040;
        public const int XINPUT_GAMEPAD_RIGHT_THUMB = 0x0080;
        public const int XINPUT_GAMEPAD_LEFT_SHOULDER = 0x0100;
        public const int XINPUT_GAMEPAD_RIGHT_SHOULDER = 0x0200;
        /// <summary>
        /// The face buttons start at 0x1000; no 0x0400 or 0x0800 bit is named here.
        /// </summary>
        public const int XINPUT_GAMEPAD_A = 0x1000;
        public const int XINPUT_GAMEPAD_B = 0x2000;
        public const int XINPUT_GAMEPAD_X = 0x4000;
        public const int XINPUT_GAMEPAD_Y = 0x8000;
    }
}
