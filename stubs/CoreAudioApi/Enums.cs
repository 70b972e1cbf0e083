// Stand-in for CoreAudioApi's enumerations (Windows Core Audio).
namespace CoreAudioApi
{
    /// <summary>
    /// EDeviceState values are bit flags, and All is their OR, 15.
    /// </summary>
    public enum EDataFlow
    {
        eRender,
        eCapture,
        eAll
    }

    public enum ERole
    {
        eConsole,
        eMultimedia,
        eCommunications
    }

    public enum EDeviceState
    {
        Active = 1,
        Disabled = 2,
        NotPresent = 4,
        Unplugged = 8,
        All = 15
    }
}
