namespace SystemCommon
{
    /// <summary>
    /// The platform's sounds; AudioHelper plays Resources\Audio\&lt;name&gt;.wav beside the program.
    /// </summary>
    public enum SysAudio
    {
        AddRemove,
        BtnClick,
        BtnSelect,
        BtnSubmit,
        Click,
        Config,
        Confirm,
        Dialog,
        ItemMove,
        Menu,
        OK,
        OK_2,
        SYS01,
        Select,
        Sound_Enter,
        Switch,
        back,
        button,
        click,
        cursor,
        sys_dianji,
        下载完成,
        按键,
        点击
    }
}
