/*
 * A message shown to the user: title, detail text, picture, publish time and whether it was read.
 */
using System;

namespace SystemCommon.SysModel
{
    /// <summary>
    /// 消息
    /// </summary>
    public class ModelMessage
    {
        public string Title { get; set; }

        public string Detail { get; set; }

        public string Photo { get; set; }

        public DateTime PublishTime { get; set; }

        public bool IsRead { get; set; }
    }
}
