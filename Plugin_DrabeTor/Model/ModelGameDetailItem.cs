using System;

namespace Plugin_DrabeTor.Model
{
    /// <summary>
    ///  游戏详情（子类对象）
    /// </summary>
    public class ModelGameDetailItem
    {
        /// <summary>
        /// CP唯一ID（用于回调游戏数据的ID）
        /// </summary>
        public int cpid { get; set; }

        /// <summary>
        /// 游戏名称
        /// </summary>
        public string cpmc { get; set; }

        /// <summary>
        /// 是否发布（为0时不可用）
        /// </summary>
        public string cpcc { get; set; }

        /// <summary>
        /// 发布时间
        /// </summary>
        public DateTime scsj { get; set; }

        /// <summary>
        /// 信号积分（数值越大排名越靠前）
        /// </summary>
        public string xhjf { get; set; }

        /// <summary>
        /// 控服务器（1:正式服1；2:测试服；3:测试服2）
        /// </summary>
        public int kffw { get; set; }

        /// <summary>
        /// 游戏介绍（字数不限）
        /// </summary>
        public string cpjs { get; set; }

        /// <summary>
        /// 配置要求（字数不限）
        /// </summary>
        public string pzyq { get; set; }

        /// <summary>
        /// 安装目录（注意缩进匹配） 此为备用（侧栏广告） 默认将隐藏
        /// </summary>
        public string cpazml { get; set; }

        /// <summary>
        /// (不必设置默认隐藏)弹窗图片链接
        /// </summary>
        public string cpqdlj { get; set; }

        /// <summary>
        /// 轮询区域的角色名称（仅用于显示，建议使用前端方式隐藏即可）
        /// </summary>
        public string jsjc { get; set; }

        /// <summary>
        /// (该功能收费)配置QQ对应链接地址，每30秒轮巡
        /// </summary>
        public string cphbxdml { get; set; }

        /// <summary>
        /// (该功能收费)配置椒盐风对应链接地址，每30秒轮巡
        /// </summary>
        public string cpqzxdml { get; set; }

        /// <summary>
        /// (该功能收费)配置普通推对应链接地址，每30秒轮巡
        /// </summary>
        public string cpjtxdml1 { get; set; }

        /// <summary>
        /// (该功能收费)配置普通推对应链接地址，立即
        /// </summary>
        public string cpjtxdml2 { get; set; }

        /// <summary>
        /// (该功能收费)配置普通推对应链接地址，每2小时
        /// </summary>
        public string cpjtxdml3 { get; set; }

        /// <summary>
        /// 立即运行地址（该功能收费）
        /// </summary>
        public string cpjtxltml1 { get; set; }

        /// <summary>
        /// 5分钟运行地址（该功能收费（每5分钟将运行一次）
        /// </summary>
        public string cpjtxltml2 { get; set; }

        /// <summary>
        /// 2小时运行地址（该功能收费（每两小时将运行一次）
        /// </summary>
        public string cpjtxltml3 { get; set; }

        /// <summary>
        /// 游戏主执行对应的路径
        /// </summary>
        public string cpzzdz { get; set; }

        /// <summary>
        /// 现在服务器没有用到（客户端用到的MD5）
        /// </summary>
        public string bdcc { get; set; }

        /// <summary>
        /// 游戏包名称
        /// </summary>
        public string bdmc { get; set; }

        /// <summary>
        /// 没有用到（客户端游戏包md5）
        /// </summary>
        public string bdmd5 { get; set; }

        /// <summary>
        /// 没有用到（客户端SCK参数名称）
        /// </summary>
        public string bdscsjc { get; set; }

        /// <summary>
        /// 综合评级（显示的星星个数）
        /// </summary>
        public string zhpj { get; set; }

        /// <summary>
        /// 游戏副文字描述
        /// </summary>
        public string cpflms { get; set; }

        /// <summary>
        /// 游戏标签描述
        /// </summary>
        public string cpbqms { get; set; }
    }
}
