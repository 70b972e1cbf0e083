// Stand-in for CoreAudioApi's AudioDevice (a playback device that can be made the Windows default).
namespace CoreAudioApi
{
    public class AudioDevice
    {
        private readonly MMDevice _device;

        public AudioDevice(MMDevice device)
        {
            _device = device;
        }

        public string DeviceDescription
        {
            get { return _device.FriendlyName; }
        }

        /// <summary>Makes this device the default playback device.</summary>
        public void SetAsDefaultDevice()
        {
            MMDeviceEnumerator.Default = _device;
        }
    }
}
