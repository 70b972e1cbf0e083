namespace Language
{
    /// <summary>
    /// 界面文字
    /// </summary>
    public static class Languages
    {
        public static string PleaseInputVcRedist
        {
            get { return "请安装Visual C++运行库"; }
        }

        /// <summary>
        /// {0}: the coins given for today's login.
        /// </summary>
        public static string DailyLoginMeassage
        {
            get { return "每日登录奖励 {0} 拉拉币"; }
        }

        public static string DailyLoginMeassage2
        {
            get { return "欢迎回来"; }
        }
    }
}
