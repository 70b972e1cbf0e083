namespace SystemCommon.EntitiesCommen
{
    /// <summary>
    /// 运行库 (the redistributables the runtime installer knows).
    /// </summary>
    public enum EnumDriverSoft
    {
        dx,
        xna31,
        xna40,
        phy,
        OpenGL,
        net35,
        vc2005sp1,
        vc2008sp1,
        vc2010sp1,
        vc2012update4,
        vs2010fruntime,
        vc2013,
        vc2015
    }
}
