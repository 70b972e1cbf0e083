namespace Plugin_HardwareShop.Model
{
    /// <summary>
    /// One video entry of a product, tied to a purchase ID (cpid) and a product ID (spid).
    /// </summary>
    public class ModelProductVideoItem
    {
        /// <summary>
        /// 采购ID
        /// </summary>
        public string cpid { get; set; }
        /// <summary>
        /// 商品ID
        /// </summary>
        public string spid { get; set; }
        /// <summary>
        /// 商品摘要
        /// </summary>
        public string spsy { get; set; }
        /// <summary>
        /// 商品视频
        /// </summary>
        public string spdz { get; set; }
    }
}
