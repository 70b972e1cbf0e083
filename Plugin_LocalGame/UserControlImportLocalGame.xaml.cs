/*
 * Lets the user browse drives and folders for game image files and import a chosen file as a local
 * game. The drive list is loaded once into DiskFileInfos, while FileInfos is refilled on every
 * navigation and rebound to the ListBox. Clicks, the A and Return keys and the on-screen A button
 * all send the chosen item to UpdateDirectoryInfo. That method lists a folder when the item has no
 * extension; otherwise it opens a confirmation dialog that saves the game and, if needed, a
 * rendered poster. X, F2 and the X button go up a level through DoXDown, and CurrentFile records
 * the last item opened so DoXDown knows where to go up from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Plugin_LocalGame.Common;
using SystemCommon;
using SystemCommon.SysControl;
using SystemCommon.SysModel;
using SystemCore;
using DiskInfo = SystemCommon.DiskInfo;

namespace Plugin_LocalGame
{
    /// <summary>
    /// UserControlImportLocalGame.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlImportLocalGame : UserControl
    {
        /// <summary>
        /// Invoked after each import attempt from the confirmation dialog and when B is pressed.
        /// </summary>
        private Action _callBack;

        /// <summary>
        /// Shared list shown in the ListBox; it is cleared and refilled in place, so the ListBox
        /// only sees new contents when ItemsSource is reassigned.
        /// </summary>
        public List<ModelFileItem> FileInfos { get; set; }
        /// <summary>
        /// Last folder listed or file chosen; it stays null until the first item is opened, and
        /// while it is null going up does nothing.
        /// </summary>
        public ModelFileItem CurrentFile { get; set; }

        /// <summary>
        /// Drives read on load; DoXDown compares CurrentFile.FullName against their names to tell a
        /// drive from an ordinary folder.
        /// </summary>
        public List<DiskInfo> Disks { get; set; }
        /// <summary>
        /// Drive entries kept apart from FileInfos so the drive list can be shown again after
        /// FileInfos has been overwritten by a folder listing.
        /// </summary>
        public List<ModelFileItem> DiskFileInfos { get; set; }

        public UserControlImportLocalGame(Action callBack)
        {
            InitializeComponent();
            // The binding context is the control itself, so the XAML can bind to its public
            // properties.
            DataContext = this;
            FileInfos = new List<ModelFileItem>();
            DiskFileInfos = new List<ModelFileItem>();
            _callBack = callBack;
        }

        /// <summary>
        /// Each drive becomes an entry with an empty Extension, which UpdateDirectoryInfo treats as
        /// a folder to list.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Disks = HardDiskHelper.GetDiskInfo();
                FileInfos.Clear();
                DiskFileInfos.Clear();
              
                foreach (var disk in Disks)
                {
                    var model = new ModelFileItem()
                    {
                        Name = disk.Name,
                        Extension = "",
                        FileIcon = null,
                        FullName = disk.Name
                    };
                    // The same model object goes into both lists, so the drive entries survive
                    // when FileInfos is cleared later.
                    FileInfos.Add(model);
                    DiskFileInfos.Add(model);
                }

                fileInfosListBox.ItemsSource = FileInfos;

                // Moves keyboard focus onto the first entry so keyboard or controller navigation
                // can start without a click; nothing is focused if that container is not
                // available.
                var firstListBoxItem = fileInfosListBox.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                if (firstListBoxItem != null)
                {
                    firstListBoxItem.Focus();
                }
            }
            catch (Exception exception)
            {
                LogHelper.Error(exception, "FillData 异常");
                DialogHelper.Alert("窗体初始化数据时出现异常", "发生异常");
            }
        }

        private void FileItemClick(object sender, RoutedEventArgs e)
        {
            try
            {
                AudioHelper.Play(SysAudio.Menu, false);
                var currentButton = sender as Button;
                if (currentButton != null)
                {
                    // The button's DataContext is the ModelFileItem of the row it sits in.
                    var fileItem = currentButton.DataContext as ModelFileItem;
                    UpdateDirectoryInfo(fileItem);
                }
            }
            catch (Exception exception)
            {
                LogHelper.Error(exception, "FileItemClick 异常");
                DialogHelper.Alert("窗体初始化数据时出现异常", "发生异常");
            }
        }

        private void FileItemKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // A and Return both open the focused entry; marking the event handled keeps the
                // same key from also reaching the ListBox handlers above the item.
                if(e.Key == Key.A || e.Key==Key.Return)
                {
                    var item = sender as ListBoxItem;
                    if (item != null)
                    {
                        AudioHelper.Play(SysAudio.Menu, false);
                        var fileItem = item.DataContext as ModelFileItem;
                        UpdateDirectoryInfo(fileItem);
                    }
                    e.Handled = true;
                }
            }
            catch (Exception exception)
            {
                LogHelper.Error(exception, "FileItemKeyDown 异常");
                DialogHelper.Alert("窗体初始化数据时出现异常", "发生异常");
            }
        }

        /// <summary>
        /// 打开目录或导入所选文件
        /// </summary>
        private void UpdateDirectoryInfo(ModelFileItem model)
        {
            try
            {
                ucLoading.IsActive = true;
                // An empty or null Extension marks a folder or drive; anything else is a game file
                // to import.
                if (string.IsNullOrEmpty(model.Extension))
                {
                    var directoryInfo = new DirectoryInfo(model.FullName);
                    var directoryInfos = directoryInfo.GetDirectories();
                    // The match ignores case: ".ISO" and ".iso" are both listed.
                    var fileInfos = directoryInfo.GetFiles().Where(x =>
                                 !string.IsNullOrEmpty(x.Extension) &&
                                 (x.Extension.ToLower() == ".img" ||
                                  x.Extension.ToLower() == ".iso" ||
                                  x.Extension.ToLower() == ".rvz" ||
                                  x.Extension.ToLower() == ".ciso" ||
                                  x.Extension.ToLower() == ".gcz" ||
                                  x.Extension.ToLower() == ".wbfs" ||
                                  x.Extension.ToLower() == ".gcm" ||
                                  x.Extension.ToLower() == ".wad" ||
                                  x.Extension.ToLower() == ".nes" ||
                                  x.Extension.ToLower() == ".smc"||
                                  x.Extension.ToLower() == ".n64"||
                                  x.Extension.ToLower() == ".v64"
                                  )
                                  ).ToArray();
                    // FileInfos is emptied, then ItemsSource is detached and later reattached,
                    // because a plain List raises no change notifications and the ListBox would
                    // otherwise keep showing stale rows.
                    FileInfos.Clear();

                    fileInfosListBox.ItemsSource = null;

                    // Folders are added before matching files, so subfolders are always listed
                    // above game files.
                    if (directoryInfos.Length > 0)
                    {
                        foreach (var item in directoryInfos)
                        {
                            var folderItem = new ModelFileItem()
                            {
                                Extension = "",
                                FileIcon = null,
                                FullName = item.FullName,
                                Name = item.Name
                            };
                            FileInfos.Add(folderItem);
                        }
                    }

                    if (fileInfos.Length > 0)
                    {
                        foreach (var item in fileInfos)
                        {
                            FileInfos.Add(ModelFileItemHelper.FileToModel(item, true));
                        }
                    }
                    currentPath.Text = model.FullName;
                    fileInfosListBox.ItemsSource = FileInfos;

                    var firstListBoxItem = fileInfosListBox.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                    if (firstListBoxItem != null)
                    {
                        firstListBoxItem.Focus();
                        fileInfosListBox.SelectedIndex = 0;
                    }
                    // Remembered so DoXDown knows which folder to leave.
                    CurrentFile = model;
                    ucLoading.IsActive = false;
                }
                else
                {
                    // Set before the dialog opens so the PressA handler and DoXDown both see the
                    // chosen file.
                    CurrentFile = model;
                    var md = new ModalDialog(true, false, true);
                    var confirmImport = new UserControlConfirmImportLocalGame(CurrentFile);
                    // The dialog's own buttons are forwarded as key presses, so mouse clicks and
                    // controller keys take the same path through the dialog.
                    confirmImport.btnA.Click += delegate { md.KeyClick(Key.A); };
                    confirmImport.btnB.Click += delegate { md.KeyClick(Key.B); };
                    md.Content = confirmImport;
                    // Runs when A confirms; it builds the record from the name typed in the dialog
                    // and the folder the dialog provides.
                    md.PressA += delegate
                    {
                        var xmlFilePath = confirmImport.LocalGamePath;
                        // Size is fixed and the Id is new on every import. StartUpPath is the game
                        // file itself, which the emulator is started with.
                        var newLocalGame = new LocalGame()
                        {
                            ChineseName = confirmImport.localGameName.Text,
                            Name = confirmImport.localGameName.Text,
                            Size = "200M",
                            NeedDeleted = false,
                            DownloadCompleteTime = DateTime.Now,
                            Id = Guid.NewGuid().ToString(),
                            Path = xmlFilePath,
                            StartUpPath = CurrentFile.FullName,
                            PosterPath = confirmImport.LocalGamePath + "\\poster.png",
                            IsImport = true
                        };

                        // The poster step is skipped when the import returns false; the callback
                        // below still runs in both cases.
                        if (MainHelper.ImportLocalGame(newLocalGame))
                        {
                            // An existing poster.png in that folder is kept rather than
                            // overwritten.
                            if (!System.IO.File.Exists(newLocalGame.PosterPath))
                            {
                                try
                                {
                                    // Renders posterGrid at its current on-screen size at 96 DPI
                                    // and saves it as PNG; any exception while rendering or
                                    // writing is swallowed, leaving the game imported without a
                                    // poster file.
                                    var rtb = new RenderTargetBitmap((int)confirmImport.posterGrid.ActualWidth,
                                        (int)confirmImport.posterGrid.ActualHeight,
                                        96, 96, PixelFormats.Pbgra32);
                                    rtb.Render(confirmImport.posterGrid);

                                    var encoder = new PngBitmapEncoder();
                                    encoder.Frames.Add(BitmapFrame.Create(rtb));

                                    using (var stream = System.IO.File.Create(newLocalGame.PosterPath))
                                        encoder.Save(stream);
                                }
                                catch
                                {
                                }
                            }
                        }

                        if (_callBack != null)
                        {
                            _callBack();
                        }
                    };
                    // Turned off before the dialog is shown, since the listing does not change on
                    // this path.
                    ucLoading.IsActive = false;

                    md.ShowFullScreenDialog();
                }
            }
            catch (Exception exception)
            {
                // Cleared here too, so a failure while listing or importing leaves the indicator
                // off.
                ucLoading.IsActive = false;
                LogHelper.Error(exception, "UpdateDirectoryInfo 异常");
                DialogHelper.Alert("导入本地应用中更新目录信息时出现异常", "发生异常");
            }
        }

        /// <summary>
        /// Handles keys that reach the ListBox itself: X or F2 goes up a level, and A and Return
        /// are marked handled here as well so they travel no further up.
        /// </summary>
        private void fileInfosListBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.X || e.Key == Key.F2)
            {
                DoXDown();
            }
            if (e.Key == Key.A || e.Key == Key.Return)
            {
                e.Handled = true;
            }
        }

        private void btnA_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.Menu, false);
            // Does nothing when no entry is selected.
            if (fileInfosListBox.SelectedItem is ModelFileItem)
            {
                var item = fileInfosListBox.SelectedItem as ModelFileItem;
                UpdateDirectoryInfo(item);
            }
        }

        private void btnX_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.Menu, false);
            DoXDown();
        }

        private void btnB_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.Menu, false);
            _callBack();
        }

        private void DoXDown()
        {
            // Before any item has been opened the drive list is already showing, so there is
            // nothing to go up from.
            if (CurrentFile != null)
            {
                // Unless CurrentFile is itself a drive (which shows the drive list), go up one level.
                if (Disks.Where(x => x.Name == CurrentFile.FullName).FirstOrDefault() == null)
                {
                    var parentDirectory = Directory.GetParent(CurrentFile.FullName);
                    // For a file, CurrentFile is the file, and its parent is the folder now shown,
                    // so going up means moving to the grandparent. Example: C:\Games\a.iso gives
                    // parent C:\Games and then C:\, which is listed.
                    if (!string.IsNullOrEmpty(CurrentFile.Extension))
                    {
                        // A null grandparent means the file sits directly in a root, as with
                        // C:\a.iso, so the drive list is shown instead.
                        var grandparentDirectory = Directory.GetParent(parentDirectory.FullName);
                        if (grandparentDirectory != null)
                        {
                            parentDirectory = Directory.GetParent(parentDirectory.FullName);
                        }
                        else
                        {
                            // Detaching first makes the ListBox rebuild its rows from
                            // DiskFileInfos.
                            fileInfosListBox.ItemsSource = null;
                            fileInfosListBox.ItemsSource = DiskFileInfos;
                            currentPath.Text = "";

                            var firstListBoxItem = fileInfosListBox.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                            if (firstListBoxItem != null)
                            {
                                firstListBoxItem.Focus();
                                fileInfosListBox.SelectedIndex = 0;
                            }
                            return;
                        }
                    }

                    // For a folder, parentDirectory is its direct parent; for example,
                    // C:\Games\Sub leads to a listing of C:\Games.
                    var fileItem = new ModelFileItem()
                    {
                        Extension = "",
                        FileIcon = null,
                        FullName = parentDirectory.FullName,
                        Name = parentDirectory.Name
                    };

                    UpdateDirectoryInfo(fileItem);
                }
                else
                {
                    // CurrentFile is a drive, so going up returns to the drive list; CurrentFile
                    // itself is left unchanged.
                    fileInfosListBox.ItemsSource = null;
                    fileInfosListBox.ItemsSource = DiskFileInfos;
                    currentPath.Text = "";

                    var firstListBoxItem = fileInfosListBox.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                    if (firstListBoxItem != null)
                    {
                        firstListBoxItem.Focus();
                        fileInfosListBox.SelectedIndex = 0;
                    }
                    return;
                }
            }
        }
    }
}
