/*
 * Carries a command name and one string argument as settable properties.
 */
namespace AndroidCommon
{
    public class RequestData
    {
        public string cmd { get; set; }
        public string arg { get; set; }
    }
}
