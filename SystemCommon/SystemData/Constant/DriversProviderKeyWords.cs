namespace SystemData.Constant
{
    /// <summary>
    /// 缓存目录
    /// </summary>
    public static class DriversProviderKeyWords
    {
        /// <summary>
        /// 用户头像缓存目录, relative to the program folder (where Plugin_User caches the avatars).
        /// </summary>
        public const string CacheUserFaceImageFolder = @"Data\CacheUserAvatar\";
    }
}
