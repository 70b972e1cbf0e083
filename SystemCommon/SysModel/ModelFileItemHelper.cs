using System;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace SystemCommon.SysModel
{
    /// <summary>
    /// 文件项辅助
    /// </summary>
    public static class ModelFileItemHelper
    {
        /// <summary>
        /// The file as a ModelFileItem; with getIcon, its associated icon as FileIcon (none when it
        /// cannot be read).
        /// </summary>
        public static ModelFileItem FileToModel(FileInfo file, bool getIcon)
        {
            var model = new ModelFileItem { Name = file.Name, Extension = file.Extension, FullName = file.FullName };
            if (getIcon)
            {
                try
                {
                    using (var icon = System.Drawing.Icon.ExtractAssociatedIcon(file.FullName))
                    {
                        model.FileIcon = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex, file.FullName);
                }
            }
            return model;
        }
    }
}
