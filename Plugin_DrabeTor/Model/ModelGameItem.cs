namespace Plugin_DrabeTor.Model
{
    /// <summary>
    /// 游戏目录
    /// </summary>
    public class ModelGameItem
    {
        /// <summary>
        /// CP唯一ID（用于回调游戏数据的ID）
        /// </summary>
        public string cpid { get; set; }

        /// <summary>
        /// 游戏名称
        /// </summary>
        public string cpmc { get; set; }

        /// <summary>
        /// 游戏大小（KB）
        /// </summary>
        public string cpdx { get; set; }

        /// <summary>
        /// 综合评级（浮点精度为0.1、保留1位小数；5:5颗星,0.5:半颗星;）
        /// </summary>
        public string zhpj { get; set; }

        /// <summary>
        /// 配置QQ对应链接地址，每30秒轮巡
        /// </summary>
        public string cphbxdml { get; set; }

        /// <summary>
        /// 配置椒盐风对应链接地址，每30秒轮巡
        /// </summary>
        public string cpqzxdml { get; set; }

        /// <summary>
        /// 配置普通推对应链接地址，每30秒轮巡
        /// </summary>
        public string cpjtxltml1 { get; set; }

        /// <summary>
        /// 配置普通推对应链接地址，每5分钟
        /// </summary>
        public string cpjtxltml2 { get; set; }

        /// <summary>
        /// 配置普通推对应链接地址，每2小时
        /// </summary>
        public string cpjtxltml3 { get; set; }
    }
}
