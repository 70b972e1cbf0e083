// Stand-in for CoreAudioApi's MMDeviceEnumerator (Windows Core Audio): two simulated playback devices,
// the first one the default until another is made default.
using System.Collections.Generic;
using System.Linq;

namespace CoreAudioApi
{
    public class MMDeviceEnumerator
    {
        internal static readonly List<MMDevice> Devices = new List<MMDevice>
        {
            new MMDevice("{0.0.0.00000000}.{stand-in-speakers}", "扬声器 (Stand-in Audio)", EDataFlow.eRender),
            new MMDevice("{0.0.0.00000000}.{stand-in-headphones}", "耳机 (Stand-in Audio)", EDataFlow.eRender)
        };

        internal static MMDevice Default = Devices[0];

        /// <summary>The endpoints of that flow in that state.</summary>
        public MMDeviceCollection EnumerateAudioEndPoints(EDataFlow dataFlow, EDeviceState stateMask)
        {
            return new MMDeviceCollection(Devices.Where(d => (dataFlow == EDataFlow.eAll || d.DataFlow == dataFlow) && (stateMask & d.State) != 0).ToList());
        }

        /// <summary>The default endpoint of that flow (any role).</summary>
        public MMDevice GetDefaultAudioEndpoint(EDataFlow dataFlow, ERole role)
        {
            return dataFlow == EDataFlow.eCapture ? null : Default;
        }
    }
}
