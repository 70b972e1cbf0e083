using System.Windows.Media;

namespace SystemCommon.SysModel
{
    /// <summary>
    /// 文件项: a drive, folder or file shown in a file browser. An empty Extension means a drive or
    /// folder.
    /// </summary>
    public class ModelFileItem
    {
        public string Name { get; set; }
        public string Extension { get; set; }
        public string FullName { get; set; }
        public ImageSource FileIcon { get; set; }
    }
}
