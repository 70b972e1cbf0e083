/*
 * Models the JSON reply of the video request: ModelGameVideo adds info to the base request fields,
 * and info holds len and the item list p.
 */
using System.Collections.Generic;
using SystemCommon.HttpRequest;

namespace Plugin_DrabeTor.Model
{
    public class ModelGameVideo:BaseRequestModel
    {
        public ModelGameVideoData info { get; set; }
    }

    public class ModelGameVideoData
    {
        public int len { get; set; }
        /// <summary>
        /// Left null when the video service builds an empty info on failure, so check it before
        /// iterating.
        /// </summary>
        public List<ModelGameVideoItem> p { get; set; }
    }

    public class ModelGameVideoItem
    {
        public string cpid { get; set; }
        public int spid { get; set; }
        public string spsy { get; set; }
        public string spdz { get; set; }
    }
}
