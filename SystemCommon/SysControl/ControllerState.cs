namespace SystemCommon.SysControl
{
    /// <summary>
    /// 手柄连接状态: True connected, False connecting, Error failed.
    /// </summary>
    public enum ControllerState
    {
        True,
        False,
        Error
    }
}
