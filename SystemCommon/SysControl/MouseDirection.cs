/*
 * Gives the two page-turn directions, left and right.
 */
namespace SystemCommon.SysControl
{
    /// <summary>
    /// 翻页方向
    /// </summary>
    public enum MouseDirection
    {
        ScrollLeft,
        ScrollRight
    }
}
