/*
 * A slider fixed to the 0 to 1 range that never takes keyboard focus.
 */
using System.Windows.Controls;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// 音量条: the volume, 0..1.
    /// </summary>
    public class VolumeSlider : Slider
    {
        public VolumeSlider()
        {
            Minimum = 0;
            Maximum = 1;
            Focusable = false;
        }
    }
}
