// Stand-in for CoreAudioApi's MMDeviceCollection (Windows Core Audio).
using System.Collections.Generic;

namespace CoreAudioApi
{
    /// <summary>
    /// Gives a count and an indexer over the list that the enumerator passes in.
    /// </summary>
    public class MMDeviceCollection
    {
        private readonly List<MMDevice> _devices;

        internal MMDeviceCollection(List<MMDevice> devices)
        {
            _devices = devices;
        }

        public int Count
        {
            get { return _devices.Count; }
        }

        public MMDevice this[int index]
        {
            get { return _devices[index]; }
        }
    }
}
