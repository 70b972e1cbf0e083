/*
 * Scans the folders of the given local games for update package files, shows their count and size,
 * and deletes them when asked. Loading starts a background scan that fills _packageFiles, _count
 * and _size and updates the text through the Dispatcher. When the scan ends it sets
 * _isScanFinished. Pressing X or F2 then calls PrepareDelete, which switches to the delete panel,
 * resets _size and deletes the collected files on another task, adding up the bytes actually
 * removed. The on-screen buttons pass the ESC, F2 and ENTER key codes to KeyboardAPI.KeyClick.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SystemInput;
using System.Threading.Tasks;
using System.Windows.Input;
using System.IO;

namespace Plugin_Set
{
    public partial class UserControlCollectPackage : UserControl
    {
        /// <summary>
        /// Stays null when the constructor gets a null or empty list. In that case Loaded starts no
        /// scan, _isScanFinished stays false, and X/F2 never starts deletion.
        /// </summary>
        List<SystemCommon.SysModel.LocalGame> _games;
        /// <summary>
        /// The number of files found by the scan. PrepareDelete does not reset it.
        /// </summary>
        int _count;
        /// <summary>
        /// Holds bytes as a double. During the scan it is the size of the found files; after
        /// PrepareDelete resets it, it is the size of the files actually deleted. It is shown as
        /// (long)_size / 1048576, which is whole megabytes rounded down, so 1,572,864 bytes shows
        /// as 1.
        /// </summary>
        double _size;
        /// <summary>
        /// These two flags and the delete panel's visibility gate X/F2 in UserControl_KeyDown. The
        /// key acts only after the scan has finished and before deletion has started.
        /// </summary>
        bool _isScanFinished;
        bool _isDeleteFinished;
        /// <summary>
        /// The files found by the scan, one entry per match. PrepareDelete walks this list.
        /// </summary>
        List<FileInfo> _packageFiles;
        public UserControlCollectPackage(List<SystemCommon.SysModel.LocalGame> games)
        {
            _packageFiles = new List<FileInfo>();
            InitializeComponent();
            if (games != null && games.Count > 0) { _games = games; }
            _isScanFinished = false;
            _isDeleteFinished = false;
            _count = 0;
            _size = 0;
            // Asks for keyboard focus so that UserControl_KeyDown can receive X and F2.
            this.Focus();
            this.Loaded += UserControlCollectPackage_Loaded;
        }
        void UserControlCollectPackage_Loaded(object sender, RoutedEventArgs e)
        {
            if (_games != null && _games.Count > 0)
            {
                // The scan runs off the UI thread. Each UI change inside it goes through
                // Dispatcher.Invoke, which blocks the task until the UI thread has applied the
                // change.
                Task.Factory.StartNew(() =>
                                          {
                                              this.Dispatcher.Invoke(new Action(() =>
                                                                                {
                                                                                    ucLoading.IsActive = true;
                                                                                }));
                                              foreach (var game in _games)
                                              {
                                                  // Games whose folder does not exist are skipped and
                                                  // not counted.
                                                  if (Directory.Exists(game.Path))
                                                  {
                                                      var info = new DirectoryInfo(game.Path);
                                                      // GetFiles with a pattern searches only the game
                                                      // folder itself, not its subfolders. Only the first
                                                      // match for the exact file name is used.
                                                      var files = info.GetFiles("UpdatePackage.xgc");
                                                      var apollofiles = info.GetFiles("*.apollo");
                                                      if (files.Length > 0)
                                                      {
                                                          _count++;
                                                          _size += files[0].Length;
                                                          _packageFiles.Add(files[0]);
                                                      }
                                                      // The progress text is refreshed once for every
                                                      // existing game folder, even when that folder added
                                                      // nothing.
                                                      this.Dispatcher.Invoke(new Action(() =>
                                                      {
                                                          packageInfoTextBlock.Text =
                                                              string.Format("已掃描到{0}個檔案,約{1}M ",
                                                              _count,
                                                              (long)_size / 1048576);
                                                      }));
                                                      if (apollofiles.Length > 0)
                                                      {
                                                          foreach (var file in apollofiles)
                                                          {
                                                              // Files returned by the *.apollo pattern have their
                                                              // extension checked again before they are counted.
                                                              if (file.Extension.StartsWith(".apollo"))
                                                              {
                                                                  _count++;
                                                                  _size += file.Length;
                                                                  _packageFiles.Add(file);
                                                              }
                                                              // The text is also refreshed for each .apollo file,
                                                              // so a folder with many such files updates the
                                                              // display many times.
                                                              this.Dispatcher.Invoke(new Action(() =>
                                                              {
                                                                  packageInfoTextBlock.Text =
                                                                      string.Format("已掃描到{0}個檔案,約{1}M ",
                                                                      _count,
                                                                      (long)_size / 1048576);
                                                              }));
                                                          }
                                                      }

                                                  }
                                              }
                                              this.Dispatcher.Invoke(new Action(() =>
                                                                                {
                                                                                    ucLoading.IsActive = false;
                                                                                }));
                                              // Set from the background task after the indicator
                                              // has been cleared. Until then, X and F2 are
                                              // ignored.
                                              _isScanFinished = true;
                                          });
            }
        }

        /// <summary>
        /// Called on the UI thread from UserControl_KeyDown. It first swaps the panels and buttons
        /// so that only A stays visible, then deletes the files on a background task.
        /// </summary>
        void PrepareDelete()
        {
            collectPackagePanel.Visibility = Visibility.Collapsed;
            deletePackagePanel.Visibility = Visibility.Visible;
            btnB.Visibility = Visibility.Collapsed;
            btnX.Visibility = Visibility.Collapsed;
            btnA.Visibility = Visibility.Visible;
            // Reset so that _size now counts only bytes removed in this pass. A file that has
            // disappeared since the scan, or fails to delete, adds nothing. For example, with
            // files of 3 MiB and 2 MiB where the second fails, the total ends at 3 Mb.
            _size = 0;
            ucLoading.IsActive = true;
            Task.Factory.StartNew(() =>
                                      {
                                          // A file that cannot be deleted is skipped and not counted.
                                          // The block after the catch still runs, so the loading
                                          // indicator is cleared and _isDeleteFinished is set either way.
                                          try
                                          {
                                              if (_packageFiles.Count > 0)
                                              {
                                                  foreach (var item in _packageFiles)
                                                  {
                                                      if (File.Exists(item.FullName))
                                                      {
                                                          try
                                                          {
                                                              File.Delete(item.FullName);
                                                              // Uses the length held by the FileInfo from the
                                                              // scan, and adds it only after Delete has returned
                                                              // without throwing.
                                                              _size += item.Length;
                                                          }
                                                          catch (Exception)
                                                          {
                                                          }
                                                      }
                                                      // Shows the running total and the current path for
                                                      // every listed file, including files that no longer
                                                      // existed.
                                                      Dispatcher.Invoke(new Action(() =>
                                                                                        {
                                                                                            deletePackageInfoTextBlock.Text
                                                                                                = string.Format(
                                                                                                    "已收集並刪除約 {0} Mb",
                                                                                                    (long)_size /
                                                                                                          1048576);
                                                                                            packageFileTextBlock.Text
                                                                                                = string.Format(
                                                                                                    "{0}",
                                                                                                    item.FullName);
                                                                                        }));
                                                  }
                                              }
                                          }
                                          catch (Exception)
                                          {
                                          }
                                          this.Dispatcher.Invoke(new Action(() =>
                                                                                {
                                                                                    ucLoading.IsActive = false;
                                                                                    deletePackageInfoTextBlock.Text
                                                                                        = string.Format(
                                                                                            "已收集並刪除約 {0} Mb",
                                                                                            (long)_size / 1048576);
                                                                                    // Clears the path line once the loop has ended.
                                                                                    packageFileTextBlock.Text = "";
                                                                                    // Set on the UI thread once deletion has ended.
                                                                                    _isDeleteFinished = true;
                                                                                }));
                                      });
        }
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.X || e.Key == Key.F2)
            {
                // All three checks must pass: the scan is done, deletion has not finished, and the
                // delete panel is not showing yet. The panel check stops a second press from
                // starting another pass while the first is still running, because
                // _isDeleteFinished is set only at the end.
                if (_isScanFinished && !_isDeleteFinished && deletePackagePanel.Visibility != Visibility.Visible)
                {
                    // The key is marked handled only when deletion actually starts; other presses
                    // keep routing.
                    e.Handled = true;
                    PrepareDelete();
                }
            }
        }

        private void btnB_Click(object sender, RoutedEventArgs e)
        {
            // Passes the ESC key code to KeyboardAPI.KeyClick.
            KeyboardAPI.KeyClick((byte)KeyCodes.ESC);
        }

        private void btnX_Click(object sender, RoutedEventArgs e)
        {
            // Passes the F2 key code, which UserControl_KeyDown handles the same way as X.
            KeyboardAPI.KeyClick((byte)KeyCodes.F2);
        }

        private void btnA_Click(object sender, RoutedEventArgs e)
        {
            // Passes the ENTER key code; A is the only button left visible once deletion starts.
            KeyboardAPI.KeyClick((byte)KeyCodes.ENTER);
        }

    }
}
