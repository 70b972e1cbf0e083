/*
 * Carries the pad's new and previous reading for one state change.
 */
using System;

namespace SystemInput
{
    public class XboxControllerStateChangedEventArgs : EventArgs
    {
        public XInputState CurrentInputState { get; set; }
        public XInputState PreviousInputState { get; set; }
    }
}
