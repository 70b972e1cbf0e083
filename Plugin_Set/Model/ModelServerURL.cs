/*
 * Data shapes for the server address reply: ModelServerURLCollections adds the rtn and ErrorMsg
 * status fields from BaseRequestModel around one ModelServerURL that holds the returned address
 * strings.
 */
using SystemCommon.HttpRequest;

namespace Plugin_Set.Model
{
    public class ModelServerURL : DriverSoftUrl
    {
        public string defaultserver { get; set; }
        public string fileserver { get; set; }
        public string Help { get; set; }
        public string SetUp { get; set; }
        public string userserver { get; set; }
        public string VersionUrl { get; set; }
    }
    public class ModelServerURLCollections : BaseRequestModel
    {
        public ModelServerURL info { get; set; }
    }
}
