// Stand-in for CoreAudioApi's AudioVolumeNotificationData (Windows Core Audio).
namespace CoreAudioApi
{
    /// <summary>
    /// A volume and mute snapshot passed to OnVolumeNotification handlers.
    /// </summary>
    public class AudioVolumeNotificationData
    {
        public AudioVolumeNotificationData(float masterVolume, bool muted)
        {
            MasterVolume = masterVolume;
            Muted = muted;
        }

        public float MasterVolume { get; private set; }

        public bool Muted { get; private set; }
    }
}
