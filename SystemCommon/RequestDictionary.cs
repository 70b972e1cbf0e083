using System.Collections.Generic;

namespace SystemCommon
{
    /// <summary>
    /// 请求参数: name and value of each parameter; values are sent as their ToString() text.
    /// </summary>
    public class RequestDictionary : Dictionary<string, object>
    {
    }
}
