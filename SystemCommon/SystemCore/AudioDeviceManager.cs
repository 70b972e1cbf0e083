using System.Collections.ObjectModel;
using System.Linq;
using CoreAudioApi;

namespace SystemCore
{
    /// <summary>
    /// 音频设备 (Core Audio playback endpoints).
    /// </summary>
    public static class AudioDeviceManager
    {
        /// <summary>
        /// The active playback devices.
        /// </summary>
        public static ReadOnlyCollection<AudioDevice> PlayBackDevices
        {
            get
            {
                var devices = new MMDeviceEnumerator().EnumerateAudioEndPoints(EDataFlow.eRender, EDeviceState.Active);
                return Enumerable.Range(0, devices.Count).Select(i => new AudioDevice(devices[i])).ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// The default playback device.
        /// </summary>
        public static AudioDevice DefaultPlaybackDevice
        {
            get { return new AudioDevice(new MMDeviceEnumerator().GetDefaultAudioEndpoint(EDataFlow.eRender, ERole.eMultimedia)); }
        }
    }
}
