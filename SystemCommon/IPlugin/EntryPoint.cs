namespace IPlugin
{
    /// <summary>
    /// Where a plug-in is entered from (PluginComeIn). The game catalogue hides its back button for
    /// ArcadeScreen and leaves by B/Esc only for Standalone.
    /// </summary>
    public enum EntryPoint
    {
        Normal,
        Launcher,
        Hall,
        GrandMenu,
        FromMainPage,
        ArcadeScreen,
        Standalone
    }
}
