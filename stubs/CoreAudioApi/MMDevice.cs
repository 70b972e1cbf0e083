// Stand-in for CoreAudioApi's MMDevice (Windows Core Audio): a simulated endpoint.
namespace CoreAudioApi
{
    /// <summary>
    /// State is always Active in this stub, whereas a real device reports its current state.
    /// </summary>
    public class MMDevice
    {
        internal MMDevice(string id, string friendlyName, EDataFlow dataFlow)
        {
            ID = id;
            FriendlyName = friendlyName;
            DataFlow = dataFlow;
            AudioEndpointVolume = new AudioEndpointVolume();
        }

        public string ID { get; private set; }

        public string FriendlyName { get; private set; }

        public EDataFlow DataFlow { get; private set; }

        public EDeviceState State
        {
            get { return EDeviceState.Active; }
        }

        public AudioEndpointVolume AudioEndpointVolume { get; private set; }
    }
}
