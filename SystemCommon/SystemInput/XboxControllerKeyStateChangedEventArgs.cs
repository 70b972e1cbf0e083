using System;

namespace SystemInput
{
    /// <summary>
    /// A button went down: Button is its XINPUT_GAMEPAD bit.
    /// </summary>
    public class XboxControllerKeyStateChangedEventArgs : EventArgs
    {
        public int Button { get; set; }
    }
}
