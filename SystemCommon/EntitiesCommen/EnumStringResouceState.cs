namespace SystemCommon.EntitiesCommen
{
    /// <summary>
    /// 运行库安装状态文字 (StringHelper.StrState).
    /// </summary>
    public enum EnumStringResouceState
    {
        installsuccess,
        installfail,
        download,
        installing,
        noinstall,
        checkserver,
        checknetwork,
        downag
    }
}
