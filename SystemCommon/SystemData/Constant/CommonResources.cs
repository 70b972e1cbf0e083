namespace SystemData.Constant
{
    /// <summary>
    /// 公共资源键 (application resources).
    /// </summary>
    public static class CommonResources
    {
        /// <summary>
        /// 默认头像
        /// </summary>
        public const string DefaultUserIcon = "App.Resource.DefaultAvatar";
    }
}
