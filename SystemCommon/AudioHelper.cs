using System;
using System.IO;
using System.Media;

namespace SystemCommon
{
    /// <summary>
    /// 音效: plays the sound file of a SysAudio value; a missing file or sound device plays nothing.
    /// </summary>
    public static class AudioHelper
    {
        /// <summary>
        /// Plays Resources\Audio\&lt;audio&gt;.wav. isAsync false waits until the sound has ended (for a
        /// sound that must be heard before a window closes); true returns at once.
        /// </summary>
        public static void Play(SysAudio audio, bool isAsync = true)
        {
            var file = Path.Combine(CommonBaseHelper.AppDirectory, "Resources", "Audio", audio + ".wav");
            if (!File.Exists(file))
            {
                return;
            }
            try
            {
                var player = new SoundPlayer(file);
                if (isAsync)
                {
                    player.Play();
                }
                else
                {
                    player.PlaySync();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, file);
            }
        }
    }
}
