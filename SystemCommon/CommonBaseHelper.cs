using System;

namespace SystemCommon
{
    /// <summary>
    /// 公共基础信息.
    /// </summary>
    public static class CommonBaseHelper
    {
        /// <summary>
        /// 程序所在目录, without a trailing separator.
        /// </summary>
        public static string AppDirectory = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');

        /// <summary>
        /// 客户端类型 (parameter tp / Method sent with every server request).
        /// </summary>
        public static string TpValue = "pc";

        /// <summary>
        /// 终端号 (parameter tn / Key sent with every server request).
        /// </summary>
        public static string TnValue = "0";
    }
}
