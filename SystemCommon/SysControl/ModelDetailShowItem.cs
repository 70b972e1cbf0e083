namespace SystemCommon.SysControl
{
    /// <summary>
    /// 详情展示项: what UCDetailShow.ShowItemAct is given: the chosen item on screen.
    /// </summary>
    public class ModelDetailShowItem
    {
        public UCDetailShowItem ucItem { get; set; }
    }
}
