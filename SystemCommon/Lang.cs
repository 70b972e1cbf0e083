namespace SystemCommon
{
    /// <summary>
    /// 聊天用语: texts sent into an online game room's chat.
    /// </summary>
    public static class Lang
    {
        public static class cs
        {
            /// <summary>离开房间时的道别</summary>
            public static string byeHiBye
            {
                get { return "Bye~"; }
            }
        }
    }
}
