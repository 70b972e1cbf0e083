namespace SystemData.Model
{
    /// <summary>
    /// 用户数据项 (key and value), kept in Global.Context and stored by UserDataContextDAL.
    /// </summary>
    public class UserDataContext
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
