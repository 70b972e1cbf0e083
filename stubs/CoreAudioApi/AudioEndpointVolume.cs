// Stand-in for CoreAudioApi's AudioEndpointVolume (Windows Core Audio): the endpoint's master volume and mute,
// kept in memory; every change is notified as the real endpoint does.
namespace CoreAudioApi
{
    public delegate void AudioEndpointVolumeNotificationDelegate(AudioVolumeNotificationData data);

    public class AudioEndpointVolume
    {
        private float _level = 0.5f;
        private bool _mute;

        public event AudioEndpointVolumeNotificationDelegate OnVolumeNotification;

        /// <summary>0..1</summary>
        public float MasterVolumeLevelScalar
        {
            get { return _level; }
            set
            {
                _level = value < 0 ? 0 : value > 1 ? 1 : value;
                Notify();
            }
        }

        public bool Mute
        {
            get { return _mute; }
            set
            {
                _mute = value;
                Notify();
            }
        }

        private void Notify()
        {
            var handler = OnVolumeNotification;
            if (handler != null)
            {
                handler(new AudioVolumeNotificationData(_level, _mute));
            }
        }
    }
}
