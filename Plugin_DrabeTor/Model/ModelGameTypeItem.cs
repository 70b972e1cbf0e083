namespace Plugin_DrabeTor.Model
{
    /// <summary>
    /// One game category. The id and state arrive as strings, not numbers.
    /// </summary>
    public class ModelGameTypeItem
    {
        /// <summary>
        /// 分类id
        /// </summary>
        public string flid { get; set; }

        /// <summary>
        /// 分类名称
        /// </summary>
        public string flmc { get; set; }

        /// <summary>
        /// 分类状态
        /// </summary>
        public string qyzt { get; set; }
    }
}
