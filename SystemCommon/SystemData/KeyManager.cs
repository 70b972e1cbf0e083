namespace SystemData
{
    /// <summary>
    /// 数据键
    /// </summary>
    public static class KeyManager
    {
        /// <summary>
        /// 用户数据 (Global.Context) keys.
        /// </summary>
        public static class UserDataGroup
        {
            /// <summary>
            /// 用户头像: the avatar address, as Plugin_User's avatar picker stores it.
            /// </summary>
            public const string GameConfigurationValueSetUserInfo = "avatar";
        }
    }
}
