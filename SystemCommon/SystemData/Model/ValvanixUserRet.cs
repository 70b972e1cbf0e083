namespace SystemData.Model
{
    /// <summary>
    /// 登录/注册结果
    /// </summary>
    public class ValvanixUserRet
    {
        public bool IsSuccessful { get; set; }

        /// <summary>
        /// 错误代码 (NetWorkUnable, ServerError, UserNameError, ...)
        /// </summary>
        public string ErrorMsg { get; set; }

        public int ValvanixCoinQty { get; set; }

        /// <summary>
        /// 新增加的Lara币数量
        /// </summary>
        public int ValvanixCoinInc { get; set; }

        public string Email { get; set; }
    }
}
