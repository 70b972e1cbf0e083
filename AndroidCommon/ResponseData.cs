/*
 * Pairs a command name with a boolean outcome in settable properties.
 */
namespace AndroidCommon
{
    public class ResponseData
    {
        public string cmd { get; set; }
        public bool result { get; set; }
    }
}
