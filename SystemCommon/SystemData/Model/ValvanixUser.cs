namespace SystemData.Model
{
    /// <summary>
    /// 平台用户 (Lara币账户): the signed-in user, stored locally for auto-login.
    /// </summary>
    public class ValvanixUser
    {
        public string Name { get; set; }

        public string Password { get; set; }

        public string Email { get; set; }

        /// <summary>
        /// Lara币数量
        /// </summary>
        public int ValvanixCoin { get; set; }

        /// <summary>
        /// 是否自动登录
        /// </summary>
        public bool IsAutoLogIn { get; set; }
    }
}
