namespace SystemCore
{
    /// <summary>
    /// 电源选项
    /// </summary>
    public enum PowerSettings
    {
        /// <summary>合上盖子时睡眠</summary>
        Lid,
        /// <summary>休眠</summary>
        Hibernate,
        /// <summary>屏幕保护</summary>
        ScreenSaver,
        /// <summary>睡眠</summary>
        Sleep
    }
}
