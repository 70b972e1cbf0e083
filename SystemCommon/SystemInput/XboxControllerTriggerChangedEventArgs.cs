using System;

namespace SystemInput
{
    /// <summary>
    /// A trigger moved: Value is its pressure 0..255.
    /// </summary>
    public class XboxControllerTriggerChangedEventArgs : EventArgs
    {
        public byte Value { get; set; }
    }
}
