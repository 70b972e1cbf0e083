/*
 * Shows an import confirmation for one local game file, filling in its path, a picture and a
 * display name, then setting scrolling text animations. The constructor stores the model and works
 * out the containing folder, exposed as LocalGamePath. The Loaded handler does all file reads: a
 * poster.jpg and a gameName.txt in that folder take priority, and the file's associated icon and
 * its file name are the fallbacks. The animations are set last, after the text is filled, using
 * each enclosing grid's ActualWidth.
 */
using SystemCommon.SysModel;
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace Plugin_LocalGame
{
    /// <summary>
    /// UserControlConfirmImportLocalGame.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlConfirmImportLocalGame : UserControl
    {
        /// <summary>
        /// Set by the constructor; the Loaded handler skips all display filling when it is null.
        /// </summary>
        ModelFileItem _localGame;
        Storyboard _sbStartUpPath;
        Storyboard _sbLocalGameName;

        public string LocalGamePath;

        public UserControlConfirmImportLocalGame(ModelFileItem model)
        {
            InitializeComponent();
            // Filling is deferred to Loaded, where named elements exist and grid widths are
            // measured.
            this.Loaded += UserControlConfirmImportLocalGame_Loaded;

            //创建动画变量
            _sbStartUpPath = new Storyboard();
            _sbLocalGameName = new Storyboard();

            _localGame = model;

            // Folder of the selected file, e.g. C:\Games\X\x.exe gives C:\Games\X.
            LocalGamePath = Path.GetDirectoryName(_localGame.FullName);
        }

        void UserControlConfirmImportLocalGame_Loaded(object sender, RoutedEventArgs e)
        {
            if (_localGame != null)
            {
                startUpPath.Text = _localGame.FullName;

                string localDirPath = Path.GetDirectoryName(_localGame.FullName);

                // Sidecar files sit beside the game file, e.g. C:\Games\X\poster.jpg.
                string posterFullName = localDirPath + @"\poster.jpg";                          //封面图读取路径
                string gameNameFileFullName = localDirPath + @"\gameName.txt";                   //游戏自定义名文件读取路径

                //自定义封面
                if (File.Exists(posterFullName))
                {
                    // The whole file is read into memory so the bitmap decodes from a MemoryStream
                    // rather than the file; FileShare.Read lets other readers open it meanwhile.
                    using (BinaryReader binReader = new BinaryReader(File.Open(posterFullName, FileMode.Open, FileAccess.Read, FileShare.Read)))
                    {
                        //游戏封面
                        FileInfo fileInfo = new FileInfo(posterFullName);
                        // The length is cast to Int32, so the poster must be smaller than 2 GB.
                        Byte[] posterByte = binReader.ReadBytes((Int32)fileInfo.Length);            //封面字节
                        binReader.Close();                          //关闭

                        //赋值
                        BitmapImage bitmapImage = new BitmapImage();
                        bitmapImage.BeginInit();
                        bitmapImage.StreamSource = new MemoryStream(posterByte);
                        bitmapImage.EndInit();
                        bitmapImage.CacheOption = BitmapCacheOption.OnLoad; //根据BitmapCacheOption.OnLoad需要, 原始数据流将在 BitmapImage中进行缓存, 使流能够立即处理, 这样做是为了可以及时关闭资源

                        poster.Source = bitmapImage;
                    }
                }
                else
                {
                    //图标
                    try
                    {
                        // With no poster, the associated icon goes into iconImage instead of
                        // poster; any failure leaves the image empty.
                        System.Drawing.Icon gameIcon = System.Drawing.Icon.ExtractAssociatedIcon(_localGame.FullName);

                        System.Drawing.Bitmap iconBit = gameIcon.ToBitmap();
                        IntPtr iconPtr = iconBit.GetHbitmap();

                        ImageSource iconSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(iconPtr, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());

                        //赋值
                        iconImage.Source = iconSource;
                    }
                    catch
                    {
                        //不显示
                    }
                }

                //游戏名
                if (File.Exists(gameNameFileFullName))
                {
                    using (StreamReader sr = new StreamReader(gameNameFileFullName, Encoding.Default))
                    {
                        // Only the first line of the file becomes the display name.
                        localGameName.Text = sr.ReadLine();
                    }
                }
                else
                {
                    // Fallback name keeps the extension, e.g. x.exe.
                    localGameName.Text = Path.GetFileName(_localGame.FullName);
                }
            }
            // Runs even when no model was given; the grid width is the space the text animates
            // within.
            SystemCommon.SysControl.TextAnimationHelper.SetTxtAnimation(startUpPath, _sbStartUpPath, startUpPathGrid.ActualWidth, true);
            SystemCommon.SysControl.TextAnimationHelper.SetTxtAnimation(localGameName, _sbLocalGameName, localGameNameGrid.ActualWidth, true);
        }
    }
}
