/*
 * Shows the download queue as a poster carousel with two lists: BT torrents from Downloader.Bts
 * and accelerator games from Downloader.Accelerators. MainHelper.IsLoadDownloadAccFirst decides
 * which list is on screen. InitData rebuilds both lists of carousel models, hands the active one
 * to ucPosterCarousel and restarts a one-second DispatcherTimer. Each tick queries the native
 * WXL_* task calls to set a status on every visible item, writes progress text for the centre
 * item, and drops items that are PrepareFinished. Key presses pause, resume, delete or speed-limit
 * the centre item by changing the static Downloader lists and queues and BTTaskManager's
 * current-game fields, persisting through TorrentDAL or GameDAL; accelerator queue changes run
 * under BTTaskManager.SyncLock.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Plugin_Set.Common;
using SystemCommon;
using SystemCommon.SysControl;
using SystemData.Model;
using SystemDownLoad;
using SystemInput;

#endregion

namespace Plugin_Set
{
    /// <summary>
    /// UserControlDownload.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlDownload : UserControl
    {
        #region 字段

        /// <summary>
        /// Name appended directly to a torrent's Path to find its torrent file for items that are
        /// not IsNotGame. It is read once from Downloader.BTFILE in the constructor and used by the
        /// tick's status-12 pass, the centre pass and the A key handler.
        /// </summary>
        private readonly string _btFile;
        /// <summary>
        /// Carousel models built from Downloader.Bts, one per torrent, in list order. InitData
        /// clears and refills it, and finish or delete handlers remove entries. updateDownloadData
        /// compares its Count with Downloader.Bts.Count to decide whether the list must be rebuilt.
        /// </summary>
        private readonly List<ModelDownLoadCarouselDataItem> _btListCarouselData;
        /// <summary>
        /// Carousel models built from Downloader.Accelerators, kept the same way as the BT list.
        /// The accelerator finish and delete paths remove entries, and updateDownloadData compares
        /// its Count with Downloader.Accelerators.Count.
        /// </summary>
        private readonly List<ModelDownLoadCarouselDataItem> _acceleratorListCarouselData;
        /// <summary>
        /// Polling timer created by threadUpdateUI. Each InitData call stops the previous instance
        /// and creates a new one. updateDownloadData stops it and either restarts it or lets
        /// InitData replace it.
        /// </summary>
        private DispatcherTimer _updateTimer;

        #endregion
        #region 构造函数

        /// <summary>
        /// The readonly fields and both lists are set before InitData runs, because InitData clears
        /// and fills the lists and starts the timer. The Loaded handler is attached last, so it
        /// runs once the carousel already holds the active list.
        /// </summary>
        public UserControlDownload()
        {
            _btFile = Downloader.BTFILE;
            _btListCarouselData = new List<ModelDownLoadCarouselDataItem>();
            _acceleratorListCarouselData = new List<ModelDownLoadCarouselDataItem>();
            // Must run before InitData, because InitData sets titles on ucPosterCarousel and
            // passes it data. ucPosterCarousel is declared in the XAML that this call loads.
            InitializeComponent();
            InitData();
            // Keyboard focus goes to the carousel, so arrow and A/X/Y keys reach it and the
            // UserControl_KeyDown handler at once.
            ucPosterCarousel.Focus();
            Loaded += UserControlDownload_Loaded;
        }

        /// <summary>
        /// Marks the radio button that matches the list InitData chose. Setting IsChecked from code
        /// does not raise Click, so this does not call updateDownloadData or rebuild anything; only
        /// the selection is shown.
        /// </summary>
        void UserControlDownload_Loaded(object sender, RoutedEventArgs e)
        {
            // The same flag that InitData read decides which button is marked, so the marked
            // button and the shown list agree.
            if (MainHelper.IsLoadDownloadAccFirst)
            {
                setCorrespondingRadioButtonChecked(accelerateDownloadListBoxItem);
            }
            else
            {
                setCorrespondingRadioButtonChecked(normalDownloadListBoxItem);
            }
        }

        #endregion
        #region 初始化

        /// <summary>
        /// Rebuilds both model lists from the current Downloader collections, whatever the mode,
        /// then shows only the active one and restarts polling. Callers include the constructor,
        /// the timer tick after an item finishes, and updateDownloadData when a cached list's count
        /// no longer matches its source. Calling it from inside a tick replaces _updateTimer while
        /// that tick's handler is still running.
        /// </summary>
        public void InitData()
        {
            // Blank default titles so the carousel shows no leftover text from an earlier state.
            ucPosterCarousel.DefaultCenterTitle = "";
            ucPosterCarousel.DefaultLeftTitle = "";
            ucPosterCarousel.DefaultRightTitle = "";
            // Both lists are emptied first, so items that have left Downloader.Bts or
            // Downloader.Accelerators disappear from the carousel. Without this, entries would
            // pile up on every rebuild.
            _btListCarouselData.Clear();
            _acceleratorListCarouselData.Clear();
            // BT
            foreach (Torrent torrent in Downloader.Bts)
            {
                // DataItemID holds torrent.Id. The tick handler and the key handler find the
                // Torrent again through this value or through OriginData.
                ModelDownLoadCarouselDataItem model = new ModelDownLoadCarouselDataItem
                {
                    DataItemID = torrent.Id,
                    DataItemTitle = torrent.ChineseName,
                    DataItemFileSize = torrent.Size
                };

                // A poster cached in the download folder wins over the remote PosterUrl. For
                // example, Path C:\dl\game gives C:\dl\game\Msg.cache, and that file is used if it
                // exists.
                string msgCachePath = Path.Combine(torrent.Path, "Msg.cache");
                if (File.Exists(msgCachePath))
                {
                    model.DataItemPicFileURL = msgCachePath;
                }
                else
                {
                    model.DataItemPicFileURL = torrent.PosterUrl;
                }
                model.OriginData = torrent;
                // Every item starts as 任务等待. The first timer tick, one second later, replaces this
                // with the status read from the native task.
                model.DownLoadStatus = DownLoadItemStatus.任务等待;
                _btListCarouselData.Add(model);
            }
            // 加速器
            foreach (GameAccelerator gameAccelerator in Downloader.Accelerators)
            {
                // The accelerator ID is GameId as a string, so later lookups compare
                // GameId.ToString() with DataItemID instead of comparing numbers.
                ModelDownLoadCarouselDataItem model = new ModelDownLoadCarouselDataItem
                {
                    DataItemID = gameAccelerator.GameId.ToString(),
                    DataItemTitle = gameAccelerator.ChineseName,
                    DataItemFileSize = gameAccelerator.Size
                };

                // Same poster rule as for torrents. The A key handler for a finished accelerator
                // copies the image-cache file into this Msg.cache, so the next rebuild picks up
                // the local copy.
                string msgCachePath = Path.Combine(gameAccelerator.Path, "Msg.cache");
                if (File.Exists(msgCachePath))
                {
                    model.DataItemPicFileURL = msgCachePath;
                }
                else
                {
                    model.DataItemPicFileURL = gameAccelerator.PosterUrl;
                }
                model.OriginData = gameAccelerator;
                model.DownLoadStatus = DownLoadItemStatus.任务等待;
                _acceleratorListCarouselData.Add(model);
            }

            // Only the list for the current mode goes to the carousel. The other list is still
            // rebuilt, so a later switch in updateDownloadData can reuse it if its count still
            // matches.
            if (!MainHelper.IsLoadDownloadAccFirst)
            {
                ucPosterCarousel.InitUI(_btListCarouselData, ucPosterCarousel.CurrentFocusStatus);
            }
            else
            {
                ucPosterCarousel.InitUI(_acceleratorListCarouselData, ucPosterCarousel.CurrentFocusStatus);
            }

            // Polling restarts after every rebuild. This matters most when InitData is called from
            // a tick: the old timer is stopped and a fresh one continues.
            threadUpdateUI();
        }

        /// <summary>
        ///     线程更新UI
        /// </summary>
        private void threadUpdateUI()
        {
            // The previous timer is stopped before a new one is made, so repeated InitData calls
            // do not leave several timers ticking with handlers that each query every task.
            if (_updateTimer != null)
            {
                _updateTimer.Stop();
            }
            _updateTimer = new DispatcherTimer();
            // TimeSpan(0,0,0,1) is zero days, hours and minutes and one second. The centre pass
            // relies on this one-second spacing when it turns the change in received bytes into
            // KB/s.
            _updateTimer.Interval = new TimeSpan(0, 0, 0, 1);
            // The tick has three phases in order: a status for every visible carousel item,
            // detailed text for the centre item, then a "暂无下载" title when the active source
            // collection is empty. DispatcherTimer raises Tick on the dispatcher thread that
            // created it.
            _updateTimer.Tick += (s, e) =>
                {
                    // Only items the carousel currently builds are updated. A null or empty result
                    // skips the first phase, and the centre and empty-list phases still run.
                    List<ModelDownLoadCarouselItem> items = ucPosterCarousel.GetCarouselItem();
                    if (items != null && items.Count > 0)
                    {
                        foreach (ModelDownLoadCarouselItem item in items)
                        {
                            // Each item's work runs as its own Dispatcher.Invoke action. A return
                            // inside it ends only that item's action, and the foreach goes on with
                            // the next item.
                            Dispatcher.Invoke(new Action(() =>
                                                  {
                                                      if (item.UCItem != null && item.UCItem.Model != null)
                                                      {
                                                          ModelDownLoadCarouselDataItem model = item.UCItem.Model;
                                                          if (model != null)
                                                          {
                                                              // The mode flag decides which source collection the
                                                              // model is looked up in. A BT model is never checked
                                                              // against the accelerator list, or the other way
                                                              // round.
                                                              if (!MainHelper.IsLoadDownloadAccFirst)
                                                              {
                                                                  // Found again by Id in the live Downloader.Bts. If
                                                                  // the torrent has been removed, for example by the
                                                                  // delete dialog, the model is left untouched for the
                                                                  // rest of this tick.
                                                                  Torrent torrent =
                                                                      Downloader.Bts.Where(x => x.Id == model.DataItemID).FirstOrDefault();
                                                                  if (torrent != null)
                                                                  {
                                                                      int hTask = torrent.HTask;
                                                                      BTTaskInfo btinfo = new BTTaskInfo();
                                                                      // The native call fills btinfo by ref. Its
                                                                      // lTaskStatus and bFileCreated fields drive every
                                                                      // branch below.
                                                                      Downloader.WXL_QueryBTTaskInfo(hTask, ref btinfo);
                                                                      // 任务等待 stays in place for any lTaskStatus not
                                                                      // handled below, for status 10 while bFileCreated is
                                                                      // false, and for status 12 when no rebuild happens.
                                                                      DownLoadItemStatus status = DownLoadItemStatus.任务等待;
                                                                      // Status 0 maps to 正在下载. The centre pass also treats
                                                                      // status 0 as an active transfer and shows speed and
                                                                      // percent for it.
                                                                      if (btinfo.lTaskStatus == 0)
                                                                      {
                                                                          status = DownLoadItemStatus.正在下载;
                                                                      }
                                                                      else if (btinfo.lTaskStatus == 10)
                                                                      {
                                                                          // Status 10 shows 任务暂停 only once the files exist.
                                                                          // Before that the item keeps the 任务等待 default.
                                                                          if (btinfo.bFileCreated)
                                                                          {
                                                                              status = DownLoadItemStatus.任务暂停;
                                                                          }
                                                                      }
                                                                      else if (btinfo.lTaskStatus == 11)
                                                                      {
                                                                          // IsDownloadCompleted is tri-state. The first tick
                                                                          // that sees status 11 with null turns it to false
                                                                          // and shows 文件校验. After that true gives 准备完成, and
                                                                          // false keeps 文件校验. The A key handler flips this
                                                                          // value between true and false.
                                                                          if (torrent.IsDownloadCompleted == null)
                                                                          {
                                                                              torrent.IsDownloadCompleted = false;
                                                                              status = DownLoadItemStatus.文件校验;
                                                                          }
                                                                          else
                                                                          {
                                                                              status = torrent.IsDownloadCompleted.Value
                                                                                           ? DownLoadItemStatus.准备完成
                                                                                           : DownLoadItemStatus.文件校验;
                                                                          }
                                                                      }
                                                                      else if (btinfo.lTaskStatus == 12)
                                                                      {
                                                                          // The torrent file is found by appending a name
                                                                          // directly to torrent.Path, without Path.Combine.
                                                                          // IsNotGame items use "\" plus BtName; all others
                                                                          // use _btFile (as the downloader names them). The same rule is repeated in
                                                                          // the centre pass and in the A key handler, so all
                                                                          // three places must stay in step.
                                                                          string msg = torrent.IsNotGame
                                                                                           ? @"\" + torrent.BtName
                                                                                           : _btFile;
                                                                          // Rebuilds the native task only when the torrent
                                                                          // file is on disk and a handle exists; an HTask of 0
                                                                          // is left alone. The centre pass handles the case
                                                                          // with no handle but an existing file separately.
                                                                          // Example: IsNotGame with Path C:\dl\x and BtName
                                                                          // a.torrent gives C:\dl\x\a.torrent.
                                                                          if (File.Exists(torrent.Path + msg) && torrent.HTask != 0)
                                                                          {
                                                                              // The old handle is deleted before a new task is
                                                                              // made from the same torrent file. torrent.HTask
                                                                              // then holds the new handle, which later queries and
                                                                              // key presses use.
                                                                              Downloader.WXL_TaskDelete(torrent.HTask);
                                                                              int btFilecount = 0;
                                                                              torrent.HTask = Downloader.WXL_CreateBTTask(torrent.Path + msg,
                                                                                                                          torrent.Path,
                                                                                                                          ref btFilecount);
                                                                              // The file count reported by the create call is
                                                                              // kept. The centre pass passes it to
                                                                              // WXL_QueryBTFileInfo.
                                                                              torrent.FileCount = btFilecount;
                                                                              Downloader.WXL_TaskStart(torrent.HTask);
                                                                              // The new task starts running. If the user had
                                                                              // paused it (IsPause is set by the A key handler),
                                                                              // it is paused again at once and shown as 任务暂停, so a
                                                                              // rebuild does not resume a paused download.
                                                                              if (torrent.IsPause)
                                                                              {
                                                                                  Downloader.WXL_TaskPause(torrent.HTask);
                                                                                  status = DownLoadItemStatus.任务暂停;
                                                                              }
                                                                          }
                                                                      }
                                                                      // A finished torrent is removed everywhere: a sound
                                                                      // plays, it leaves Downloader.Bts and the temp
                                                                      // lists, its model leaves the carousel list, the
                                                                      // carousel is rebuilt, and its database row is
                                                                      // deleted. The status lines after this block still
                                                                      // run for the old item control.
                                                                      if (torrent.PrepareFinished)
                                                                      {
                                                                          AudioHelper.Play(SysAudio.下载完成);
                                                                          Downloader.Bts.Remove(torrent);
                                                                          if (torrent.IsNotGame)
                                                                          {
                                                                              // Temp list keys differ by kind: IsNotGame items are
                                                                              // keyed by BtUrl, others by Name plus ChineseName.
                                                                              // The X/F2 delete path removes them with the same
                                                                              // keys.
                                                                              Downloader.TempDownloadList.Remove(torrent.BtUrl);
                                                                          }
                                                                          else
                                                                          {
                                                                              Downloader.TempDownloadList.Remove(torrent.Name);
                                                                              Downloader.TempDownloadListOfChineseName.Remove(torrent.ChineseName);
                                                                          }
                                                                          // The carousel model is matched by title, not by Id,
                                                                          // before removal.
                                                                          ModelDownLoadCarouselDataItem dataItem =
                                                                              _btListCarouselData.Where(
                                                                                  x => x.DataItemTitle == model.DataItemTitle).
                                                                                  FirstOrDefault();
                                                                          if (dataItem != null)
                                                                          {
                                                                              _btListCarouselData.Remove(dataItem);
                                                                          }
                                                                          // Rebuilds both lists from the Downloader
                                                                          // collections, which no longer contain this torrent,
                                                                          // and replaces the running timer.
                                                                          InitData();
                                                                          TorrentDAL dal = new TorrentDAL();
                                                                          dal.Delete(torrent.UniqueCode, torrent.Name);
                                                                      }
                                                                      // The status is stored on the data model and pushed
                                                                      // to the item control, so a later InitData-free
                                                                      // redraw and the on-screen item agree.
                                                                      model.DownLoadStatus = status;
                                                                      item.UCItem.SetCurrentStatus(status);
                                                                      return;
                                                                  }
                                                              }
                                                              else if (Downloader.Accelerators.Count > 0)
                                                              {
                                                                  // GameId is turned into a string to compare with
                                                                  // DataItemID, which InitData stored the same way.
                                                                  GameAccelerator gameAccelerator =
                                                                      Downloader.Accelerators.Where(
                                                                          x => x.GameId.ToString() == model.DataItemID).
                                                                          FirstOrDefault();
                                                                  if (gameAccelerator != null)
                                                                  {
                                                                      // Speed is reset every tick and then summed over the
                                                                      // detail tasks that report status 3 below. The
                                                                      // centre pass later in the same tick reads this sum,
                                                                      // so it reflects only the last query.
                                                                      gameAccelerator.Speed = 0;
                                                                      // Only the game named by BTTaskManager.CurrentGameId
                                                                      // counts as downloading. Every other queued game
                                                                      // shows 等待下载 unless the pause or completion checks
                                                                      // below override it.
                                                                      DownLoadItemStatus status = DownLoadItemStatus.正在下载;
                                                                      if (gameAccelerator.GameId != BTTaskManager.CurrentGameId)
                                                                      {
                                                                          status = DownLoadItemStatus.等待下载;
                                                                      }
                                                                      // Each GameInfoDetail is one file of the game, with
                                                                      // its own native task handle and completion flag.
                                                                      foreach (GameInfoDetail detail in gameAccelerator.Accelerator)
                                                                      {
                                                                          long totalSize = 0, receivedSize = 0;
                                                                          float percent = 0;
                                                                          int speed = 0, taskStatus = 0, failCode = 0;
                                                                          // Details already complete or without a handle
                                                                          // (HTask 0 or less) are not queried. Their Percent
                                                                          // keeps its last value.
                                                                          if (!detail.IsDownloadCompleted && detail.HTask > 0)
                                                                          {
                                                                              Downloader.WXL_QueryTaskInfo(detail.HTask, ref taskStatus,
                                                                                                           ref failCode, ref totalSize,
                                                                                                           ref receivedSize, ref percent,
                                                                                                           ref speed);
                                                                              // The reported percent is stored per detail. The
                                                                              // centre pass averages these values across the game.
                                                                              detail.Percent = percent;
                                                                              // The local file name comes from the download URL.
                                                                              // It is combined with the game's Path to check the
                                                                              // file on disk.
                                                                              string fileName =
                                                                                  StringHelper.GetNetworkFileName(detail.DownloadUrl, true);
                                                                              // For task statuses 1, 2, 5 and 6, a detail is
                                                                              // marked complete only when the game is not paused
                                                                              // and Downloader.IsFileCompleted accepts the file.
                                                                              if (taskStatus == 1 || taskStatus == 2 || taskStatus == 5 ||
                                                                                  taskStatus == 6)
                                                                              {
                                                                                  if (!gameAccelerator.IsPause &&
                                                                                      Downloader.IsFileCompleted(
                                                                                          Path.Combine(gameAccelerator.Path, fileName), 50, ""))
                                                                                  {
                                                                                      detail.IsDownloadCompleted = true;
                                                                                  }
                                                                              }
                                                                              else if (taskStatus == 3)
                                                                              {
                                                                                  // Status 3 adds this file's speed to the game total.
                                                                                  // With two active files at 300 and 200, Speed
                                                                                  // becomes 500.
                                                                                  gameAccelerator.Speed += speed;
                                                                              }
                                                                              else if (taskStatus == 4)
                                                                              {
                                                                                  // Status 4 also checks the file on disk. If the
                                                                                  // check fails, the detail's Percent is reset to 0,
                                                                                  // so the centre average drops.
                                                                                  if (Downloader.IsFileCompleted(
                                                                                      Path.Combine(gameAccelerator.Path, fileName), 50, ""))
                                                                                  {
                                                                                      detail.IsDownloadCompleted = true;
                                                                                  }
                                                                                  else
                                                                                  {
                                                                                      detail.Percent = 0;
                                                                                  }
                                                                              }
                                                                          }
                                                                      }
                                                                      // Pause outranks every other state:
                                                                      // IsEncounteredError chooses 出现错误, otherwise 任务暂停,
                                                                      // even if every file is complete.
                                                                      if (gameAccelerator.IsPause)
                                                                      {
                                                                          if (gameAccelerator.IsEncounteredError)
                                                                          {
                                                                              status = DownLoadItemStatus.出现错误;
                                                                          }
                                                                          else
                                                                          {
                                                                              status = DownLoadItemStatus.任务暂停;
                                                                          }
                                                                      }
                                                                      else if (gameAccelerator.Accelerator.Where(x => !x.IsDownloadCompleted).
                                                                                   FirstOrDefault() == null)
                                                                      {
                                                                          // Reached when no detail is left incomplete, which
                                                                          // includes a game with no details at all. The
                                                                          // tri-state IsDownloadCompleted works as for
                                                                          // torrents: null becomes false with 文件校验, then true
                                                                          // gives 准备完成.
                                                                          if (gameAccelerator.IsDownloadCompleted == null)
                                                                          {
                                                                              gameAccelerator.IsDownloadCompleted = false;
                                                                              status = DownLoadItemStatus.文件校验;
                                                                          }
                                                                          else
                                                                          {
                                                                              status = gameAccelerator.IsDownloadCompleted.Value
                                                                                           ? DownLoadItemStatus.准备完成
                                                                                           : DownLoadItemStatus.文件校验;
                                                                          }
                                                                      }
                                                                      // Removal of a finished game mirrors the torrent
                                                                      // branch, but here the database row is deleted
                                                                      // before InitData runs rather than after.
                                                                      if (gameAccelerator.PrepareFinished)
                                                                      {
                                                                          AudioHelper.Play(SysAudio.下载完成);
                                                                          Downloader.Accelerators.Remove(gameAccelerator);
                                                                          Downloader.TempDownloadList.Remove(gameAccelerator.Name);
                                                                          Downloader.TempDownloadListOfChineseName.Remove(gameAccelerator.ChineseName);
                                                                          ModelDownLoadCarouselDataItem dataItem =
                                                                              _acceleratorListCarouselData.Where(
                                                                                  x => x.DataItemTitle == model.DataItemTitle).
                                                                                  FirstOrDefault();
                                                                          if (dataItem != null)
                                                                          {
                                                                              _acceleratorListCarouselData.Remove(dataItem);
                                                                          }
                                                                          // The game's row is removed by GameId. The delete
                                                                          // dialog instead only flags NeedDeleted.
                                                                          new GameDAL().Delete(gameAccelerator.GameId);
                                                                          InitData();
                                                                      }
                                                                      // Written to model and control as in the torrent
                                                                      // branch. There is no early return here, so this
                                                                      // also runs after a removal.
                                                                      model.DownLoadStatus = status;
                                                                      item.UCItem.SetCurrentStatus(status);
                                                                  }
                                                              }
                                                          }
                                                      }
                                                  }));
                        }
                    }
                    // Second phase: progress text for the centre item goes into
                    // ucPosterCarousel._ucItemShowInfo. Each branch writes its text and returns.
                    // Cases no branch covers leave the previous text on screen, and "暂无下载" is
                    // written only when there is no usable centre item.
                    Dispatcher.Invoke(new Action(() =>
                                          {
                                              ModelDownLoadCarouselItem item = ucPosterCarousel.GetCenterCarouselItem();
                                              if (item != null && item.UCItem != null && item.UCItem.Model != null)
                                              {
                                                  ModelDownLoadCarouselDataItem model = item.UCItem.Model;
                                                  if (model != null)
                                                  {
                                                      // The same mode split as the first phase. Torrents
                                                      // are found by Id and accelerators by GameId string.
                                                      if (!MainHelper.IsLoadDownloadAccFirst)
                                                      {
                                                          Torrent torrent =
                                                              Downloader.Bts.Where(x => x.Id == model.DataItemID).FirstOrDefault();
                                                          if (torrent != null)
                                                          {
                                                              int hTask = torrent.HTask;
                                                              BTTaskInfo btinfo = new BTTaskInfo();
                                                              Downloader.WXL_QueryBTTaskInfo(hTask, ref btinfo);
                                                              // The remaining-time tip is cleared first. Only the
                                                              // active-transfer branches set a new one, so a
                                                              // finished or paused item does not keep a stale
                                                              // estimate.
                                                              item.UCItem.SetTipInfo(null, "");
                                                              // Status 0 and 10 show speed and percent. Status 10
                                                              // adds a label chosen by bFileCreated.
                                                              if (btinfo.lTaskStatus == 0 ||
                                                                  btinfo.lTaskStatus == 10)
                                                              {
                                                                  string statusStr = "";
                                                                  if (btinfo.lTaskStatus == 10)
                                                                  {
                                                                      if (btinfo.bFileCreated)
                                                                      {
                                                                          statusStr = "文件创建中 ";
                                                                      }
                                                                      else
                                                                      {
                                                                          statusStr = "种子保存中 ";
                                                                      }
                                                                  }
                                                                  // FileCount was stored when the task was created or
                                                                  // rebuilt. The file-info query needs it to total the
                                                                  // torrent's files.
                                                                  int fileCount = torrent.FileCount;
                                                                  ulong beginDownBytes = 0, goalBytes = 0;
                                                                  double percent = 0;
                                                                  // Fills begin and goal byte counts and a fraction
                                                                  // done. These drive the percent text and the
                                                                  // remaining-time estimate below.
                                                                  Downloader.WXL_QueryBTFileInfo(hTask, ref btinfo, fileCount,
                                                                                                 ref beginDownBytes,
                                                                                                 ref goalBytes,
                                                                                                 ref percent);
                                                                  float speed = 0;
                                                                  // Speed comes from the growth of ullRecvBytes since
                                                                  // the last centre pass, kept in torrent.Temp. With
                                                                  // ticks one second apart this is bytes per second,
                                                                  // and /1024 turns it into KB/s. Example: Temp
                                                                  // 1,048,576 and received 1,572,864 give 524,288
                                                                  // bytes, which is 512 KB/s. While Temp is 0, on the
                                                                  // first reading, speed shows 0.
                                                                  ulong oneSecDownSize = btinfo.ullRecvBytes - torrent.Temp;
                                                                  speed = torrent.Temp == 0
                                                                              ? 0 
                                                                              : oneSecDownSize/1024;
                                                                  // The current total becomes the baseline for the
                                                                  // next tick's difference.
                                                                  torrent.Temp = btinfo.ullRecvBytes;
                                                                  string speedString = (speed > 100000
                                                                                            ? "1"
                                                                                            : speed.ToString("F1") + "KB/s ");
                                                                  // The fraction is scaled to a percent with two
                                                                  // decimals. For example, 0.4567 gives "45.67%".
                                                                  string percentString = (percent*100).ToString("F2") + "%";
                                                                  // The label decides what is shown: "种子保存中 " hides
                                                                  // speed and percent, "文件创建中 " hides only speed, and
                                                                  // status 0 with no label goes on to the time
                                                                  // estimate.
                                                                  if (statusStr == "种子保存中 ")
                                                                  {
                                                                      speedString = "";
                                                                      percentString = "";
                                                                  }
                                                                  else if (statusStr == "文件创建中 ")
                                                                  {
                                                                      speedString = "";
                                                                  }
                                                                  else
                                                                  {
                                                                      // The remaining time in seconds is the left-over
                                                                      // bytes in KB divided by the KB/s speed. Example:
                                                                      // 10,485,760 bytes left is 10,240 KB, and at 512
                                                                      // KB/s that gives 20 seconds. While speed is 0, the
                                                                      // fixed 1,000,000 seconds is passed instead.
                                                                      ulong leftSizeByte = beginDownBytes - goalBytes;
                                                                      float speedByte = 1000000;
                                                                      if (speed > 0)
                                                                      {
                                                                          speedByte = (float) (leftSizeByte/1024)/speed;
                                                                      }
                                                                      item.UCItem.SetTipInfo(
                                                                          TimeSpan.FromSeconds(speedByte), "");
                                                                  }
                                                                  // The message joins label and speed, for example ""
                                                                  // + "512.0KB/s ". The percent goes in the second
                                                                  // slot.
                                                                  ucPosterCarousel._ucItemShowInfo.SetCurrentProgressAndMsg
                                                                      (statusStr + speedString, percentString);
                                                                  return;
                                                              }
                                                              // Status 11 means download finished on the native
                                                              // side. A torrent that is already PrepareFinished
                                                              // falls through with no text written, because the
                                                              // first phase removes it.
                                                              if (btinfo.lTaskStatus == 11)
                                                              {
                                                                  if (!torrent.PrepareFinished)
                                                                  {
                                                                      // IsNotGame torrents stop at "下载完成 等待解压" and skip
                                                                      // the verification and decompression states.
                                                                      if (torrent.IsNotGame)
                                                                      {
                                                                          ucPosterCarousel._ucItemShowInfo.SetCurrentProgressAndMsg
                                                                              ("下载完成 等待解压", "");
                                                                          return;
                                                                      }
                                                                      // When IsDownloadCompleted is true, IsDecompression
                                                                      // picks between "解压完成 " with torrent.Percent as text
                                                                      // and "准备完成 " with no text. null or false shows
                                                                      // "文件校验中 ".
                                                                      if (torrent.IsDownloadCompleted == true)
                                                                      {
                                                                          string text = (torrent.Percent.ToString() + "%");
                                                                          string final = torrent.IsDecompression
                                                                                             ? "解压完成 "
                                                                                             : "准备完成 ";
                                                                          string mayBeFinalMessage =
                                                                              torrent.IsDecompression ? text : "";
                                                                          ucPosterCarousel._ucItemShowInfo.
                                                                              SetCurrentProgressAndMsg(final,
                                                                                                       mayBeFinalMessage);
                                                                          if (final == "解压完成 " && mayBeFinalMessage == "")
                                                                          {
                                                                              InitData();
                                                                              return;
                                                                          }
                                                                      }
                                                                      else
                                                                      {
                                                                          ucPosterCarousel._ucItemShowInfo.
                                                                              SetCurrentProgressAndMsg("文件校验中 ", "");
                                                                          return;
                                                                      }
                                                                  }
                                                              }
                                                              else if (btinfo.lTaskStatus == 12)
                                                              {
                                                                  // Uses the same torrent-file rule as the first
                                                                  // phase. With no handle and the file on disk, the
                                                                  // item is shown as initialising; any other status-12
                                                                  // case shows "无网络".
                                                                  string msg = torrent.IsNotGame
                                                                                   ? @"\" + torrent.BtName
                                                                                   : _btFile;
                                                                  if (torrent.HTask <= 0 && File.Exists(torrent.Path + msg))
                                                                  {
                                                                      ucPosterCarousel._ucItemShowInfo.SetCurrentProgressAndMsg
                                                                          ("已完成 ", "正在初始化...");
                                                                      return;
                                                                  }
                                                                  ucPosterCarousel._ucItemShowInfo.SetCurrentProgressAndMsg
                                                                      ("无网络", null);
                                                                  return;
                                                              }
                                                          }
                                                      }
                                                      else
                                                      {
                                                          // The accelerator centre pass. The tip is cleared
                                                          // even when no matching game is found in
                                                          // Downloader.Accelerators.
                                                          GameAccelerator gameAccelerator =
                                                              Downloader.Accelerators.Where(
                                                                  x => x.GameId.ToString() == model.DataItemID).FirstOrDefault();
                                                          item.UCItem.SetTipInfo(null, "");
                                                          if (gameAccelerator != null)
                                                          {
                                                              // The pause or error label becomes a prefix for the
                                                              // speed text further down, as in the first phase's
                                                              // priority.
                                                              string statusStr = "";
                                                              if (gameAccelerator.IsPause)
                                                              {
                                                                  if (gameAccelerator.IsEncounteredError)
                                                                  {
                                                                      statusStr = "出现错误 ";
                                                                  }
                                                                  else
                                                                  {
                                                                      statusStr = "任务暂停 ";
                                                                  }
                                                              }
                                                              // PrepareFinished games are being removed by the
                                                              // first phase, so no text is written for them.
                                                              if (!gameAccelerator.PrepareFinished)
                                                              {
                                                                  // A non-null IsDownloadCompleted means all files are
                                                                  // done. It is handled like the torrent case: true
                                                                  // shows the final label, false shows "文件校验中 ".
                                                                  if (gameAccelerator.IsDownloadCompleted != null)
                                                                  {
                                                                      if (gameAccelerator.IsDownloadCompleted.Value)
                                                                      {
                                                                          string text = (gameAccelerator.Percent.ToString() + "%");
                                                                          string final = gameAccelerator.IsDecompression
                                                                                             ? "解压完成 "
                                                                                             : "准备完成 ";
                                                                          string mayBeFinalMessage = gameAccelerator.IsDecompression
                                                                                                         ? text
                                                                                                         : "";
                                                                          ucPosterCarousel._ucItemShowInfo.SetCurrentProgressAndMsg(
                                                                              final,
                                                                              mayBeFinalMessage);
                                                                          if (final == "解压完成 " && mayBeFinalMessage == "")
                                                                          {
                                                                              InitData();
                                                                              return;
                                                                          }
                                                                      }
                                                                      else
                                                                      {
                                                                          ucPosterCarousel._ucItemShowInfo.
                                                                              SetCurrentProgressAndMsg("文件校验中 ", "");
                                                                          return;
                                                                      }
                                                                  }
                                                                  else
                                                                  {
                                                                      // While still downloading, overall progress averages
                                                                      // the files: a completed detail counts as 1 and any
                                                                      // other adds its Percent, and the total is divided
                                                                      // by FileCount. Example: FileCount 4, two complete,
                                                                      // others at 0.5 and 0.25 gives 2.75/4 = 0.6875,
                                                                      // shown as "68.75%".
                                                                      string percentString = "";
                                                                      double totalPercent = 0;
                                                                      foreach (GameInfoDetail detail in gameAccelerator.Accelerator)
                                                                      {
                                                                          if (detail.IsDownloadCompleted)
                                                                          {
                                                                              totalPercent++;
                                                                          }
                                                                          else
                                                                          {
                                                                              totalPercent += detail.Percent;
                                                                          }
                                                                      }
                                                                      double finalPercent = totalPercent/gameAccelerator.FileCount;
                                                                      percentString = (finalPercent*100).ToString("F2") + "%";
                                                                      string speedString = "";
                                                                      // Only the game in BTTaskManager.CurrentGameId shows
                                                                      // speed and a time estimate. Other unpaused games
                                                                      // get the "等待下载 " label with only their percent.
                                                                      if (gameAccelerator.GameId == BTTaskManager.CurrentGameId)
                                                                      {
                                                                          // Speed, summed by the first phase in bytes per
                                                                          // second, is shown in KB/s. For example, 524,288
                                                                          // gives "512.0KB/s ".
                                                                          double speed = gameAccelerator.Speed/1024;
                                                                          speedString = speed.ToString("F1") + "KB/s ";
                                                                          try
                                                                          {
                                                                              // Size is converted to double. If that conversion or
                                                                              // anything after it throws, the empty catch just
                                                                              // skips the remaining-time tip, and the progress
                                                                              // text below is still written.
                                                                              double pPreSize = Convert.ToDouble(gameAccelerator.Size);
                                                                              // Seconds left are estimated from Size scaled by
                                                                              // 1024×1024 and by the unfinished fraction, taken in
                                                                              // KB and divided by the KB/s figure above. While Speed is 0 the
                                                                              // fixed 1,000,000 is used instead.
                                                                              double pSizeByte = pPreSize*1024*1024*(1- finalPercent);
                                                                              double speedByte = 1000000;
                                                                              if (gameAccelerator.Speed > 0)
                                                                              {
                                                                                  // Worked example: Size 100, finalPercent 0.5 and 512
                                                                                  // KB/s give 100×1,048,576×0.5 = 52,428,800 bytes,
                                                                                  // which is 51,200 KB, divided by 512 gives 100
                                                                                  // seconds.
                                                                                  speedByte = pSizeByte/1024/speed;
                                                                              }
                                                                              item.UCItem.SetTipInfo(TimeSpan.FromSeconds(speedByte), "");
                                                                          }
                                                                          catch
                                                                          {
                                                                              ;
                                                                          }
                                                                      }
                                                                      else
                                                                      {
                                                                          if (!gameAccelerator.IsPause)
                                                                          {
                                                                              statusStr = "等待下载 ";
                                                                          }
                                                                      }
                                                                      // Example output: "等待下载 " plus an empty speed with
                                                                      // "68.75%", or "" plus "512.0KB/s " for the current
                                                                      // game.
                                                                      ucPosterCarousel._ucItemShowInfo.SetCurrentProgressAndMsg(
                                                                          statusStr + speedString, percentString);
                                                                      return;
                                                                  }
                                                              }
                                                          }
                                                      }
                                                  }
                                              }
                                              else
                                              {
                                                  // No centre item, or one without a control or model,
                                                  // is reported as "暂无下载".
                                                  ucPosterCarousel._ucItemShowInfo.SetCurrentProgressAndMsg("暂无下载", "");
                                              }
                                          }));
                    // Third phase: when the active source collection is empty, the title area is
                    // set to "暂无下载" on every tick. This covers the case where the carousel has
                    // nothing to centre.
                    if (Downloader.Bts.Count == 0 && !MainHelper.IsLoadDownloadAccFirst)
                    {
                        ucPosterCarousel._ucItemShowInfo.SetItemTitleAndSize("暂无下载", "");
                    }
                    if (Downloader.Accelerators.Count == 0 && MainHelper.IsLoadDownloadAccFirst)
                    {
                        ucPosterCarousel._ucItemShowInfo.SetItemTitleAndSize("暂无下载", "");
                    }
                };
            // Started last, so the first tick comes one second after InitData finishes.
            _updateTimer.Start();
        }

        #endregion
        #region 按键事件

        /// <summary>
        /// Dispatches the gamepad-style keys. A or Return toggles pause or completion state for the
        /// centre item, X or F2 opens the delete dialog, and Y or F3 opens the speed limit dialog.
        /// The on-screen buttons below synthesise Enter, F2 and F3, so they arrive here as the same
        /// keys.
        /// </summary>
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.A || e.Key == Key.Return || e.Key == Key.X || e.Key == Key.F2)
            {
                AudioHelper.Play(SysAudio.点击);
                // A and X actions always act on the centred carousel item. With nothing centred,
                // the key is consumed and ignored.
                ModelDownLoadCarouselItem item = ucPosterCarousel.GetCenterCarouselItem();
                if (item != null)
                {
                    ModelDownLoadCarouselDataItem model = item.UCItem.Model;
                    if (!MainHelper.IsLoadDownloadAccFirst)
                    {
                        // OriginData was set by InitData to the Torrent or GameAccelerator itself.
                        // Changes through this reference reach the object held in Downloader's
                        // lists.
                        Torrent torrent = model.OriginData as Torrent;
                        int hTask = torrent.HTask;
                        BTTaskInfo btinfo = new BTTaskInfo();
                        // The native status is read once, before any branch. Both the A worker and
                        // the X condition decide from this snapshot.
                        Downloader.WXL_QueryBTTaskInfo(hTask, ref btinfo);
                        if (e.Key == Key.A || e.Key == Key.Return)
                        {
                            // The native task calls and the database write run on a worker task.
                            // UpdateOrInsert runs after every branch, including when no branch
                            // matched, except after an IsNotGame item's record was deleted.
                            Task.Factory.StartNew(() =>
                                                      {
                                                          // Runs on a worker task, so the DAL instance and the
                                                          // native calls stay off the UI thread. UI work
                                                          // inside is sent back through Dispatcher.Invoke.
                                                          TorrentDAL dal = new TorrentDAL();
                                                          // Status 10 resumes by rebuilding the task from its
                                                          // torrent file and starting it, using the same path
                                                          // rule as the timer, and clears IsPause.
                                                          if (btinfo.lTaskStatus == 10)
                                                          {
                                                              Downloader.WXL_TaskDelete(torrent.HTask);
                                                              int btFilecount = 0;
                                                              string msg = torrent.IsNotGame
                                                                               ? @"\" + torrent.BtName
                                                                               : _btFile;
                                                              torrent.HTask = Downloader.WXL_CreateBTTask(torrent.Path + msg,
                                                                                                          torrent.Path,
                                                                                                          ref btFilecount);
                                                              Downloader.WXL_TaskStart(torrent.HTask);
                                                              torrent.IsPause = false;
                                                          }
                                                          else if (btinfo.lTaskStatus == 0)
                                                          {
                                                              // Status 0 pauses the task and sets IsPause. The
                                                              // timer's status-12 rebuild reads IsPause to pause
                                                              // again after recreating the task.
                                                              Downloader.WXL_TaskPause(torrent.HTask);
                                                              torrent.IsPause = true;
                                                          }
                                                          else if (btinfo.lTaskStatus == 11)
                                                          {
                                                              // Status 11 toggles the tri-state completion flag. A
                                                              // decompressed torrent only gets an alert, true
                                                              // without decompression goes back to false (文件校验),
                                                              // and null or false becomes true (准备完成). IsNotGame
                                                              // items are removed instead.
                                                              if (torrent.IsDownloadCompleted == true)
                                                              {
                                                                  if (torrent.IsDecompression)
                                                                  {
                                                                      // DialogHelper runs UI code, so the alert is sent to
                                                                      // the dispatcher from this worker task.
                                                                      Dispatcher.Invoke(new Action(() =>
                                                                                            {
                                                                                                DialogHelper.Alert("解压完成，无需操作！");
                                                                                            }));
                                                                  }
                                                                  else
                                                                  {
                                                                      torrent.IsDownloadCompleted = false;
                                                                  }
                                                              }
                                                              else
                                                              {
                                                                  if (torrent.IsNotGame)
                                                                  {
                                                                      // The IsNotGame record is deleted outright. The
                                                                      // return below then skips the UpdateOrInsert that
                                                                      // would otherwise write it back.
                                                                      dal.Delete(torrent.UniqueCode, torrent.Name);
                                                                      Downloader.Bts.Remove(torrent);
                                                                      // The carousel list and control belong to the UI
                                                                      // thread, so the model removal and re-init are
                                                                      // marshalled there.
                                                                      Dispatcher.Invoke(new Action(() =>
                                                                                            {
                                                                                                _btListCarouselData.Remove(model);
                                                                                                ucPosterCarousel.InitUI(_btListCarouselData,
                                                                                                                        ucPosterCarousel.CurrentFocusStatus);
                                                                                            }));
                                                                      return;
                                                                  }
                                                                  else
                                                                  {
                                                                      torrent.IsDownloadCompleted = true;
                                                                  }
                                                              }
                                                          }
                                                          dal.UpdateOrInsert(torrent);
                                                      });
                            // Marked handled at once. The worker task may still be running when
                            // the key event finishes.
                            e.Handled = true;
                        }
                        if (e.Key == Key.X || e.Key == Key.F2)
                        {
                            // Equivalent to "not (status 11 and decompressed)". Any torrent except
                            // a decompressed finished one opens the delete dialog.
                            if (btinfo.lTaskStatus != 11 ||
                                (btinfo.lTaskStatus == 11 && !torrent.IsDecompression))
                            {
                                ModalDialog dialog = new ModalDialog(true, false, true);
                                // X in the dialog removes the item from the carousel at once on
                                // the UI thread. The native and disk work then runs on a worker:
                                // pause and delete the task, flag NeedDeleted, save the row
                                // instead of deleting it, drop it from Bts, remove its folder and
                                // temp-list keys, then close the dialog.
                                dialog.PressX += (oo, ee) =>
                                                     {
                                                         _btListCarouselData.Remove(model);
                                                         ucPosterCarousel.InitUI(_btListCarouselData,
                                                                                 ucPosterCarousel.CurrentFocusStatus);
                                                         Task.Factory.StartNew(() =>
                                                                                   {
                                                                                       Downloader.WXL_TaskPause(torrent.HTask);
                                                                                       Downloader.WXL_TaskDelete(torrent.HTask);
                                                                                       torrent.NeedDeleted = true;
                                                                                       TorrentDAL dal = new TorrentDAL();
                                                                                       dal.UpdateOrInsert(torrent);
                                                                                       Downloader.Bts.Remove(torrent);
                                                                                       try
                                                                                       {
                                                                                           // The whole download folder is removed recursively.
                                                                                           // A failure is only logged, so the list cleanup
                                                                                           // after it still runs.
                                                                                           Directory.Delete(torrent.Path, true);
                                                                                       }
                                                                                       catch (Exception)
                                                                                       {
                                                                                           LogHelper.Error("无法删除文件目录 目录："+torrent.Path);
                                                                                       }
                                                                                       if (torrent.IsNotGame)
                                                                                       {
                                                                                           Downloader.TempDownloadList.Remove(torrent.BtUrl);
                                                                                       }
                                                                                       else
                                                                                       {
                                                                                           Downloader.TempDownloadList.Remove(torrent.Name);
                                                                                           Downloader.TempDownloadListOfChineseName.Remove(torrent.ChineseName);
                                                                                       }
                                                                                       Dispatcher.Invoke(
                                                                                           new Action(() => { dialog.Close(); }));
                                                                                   });
                                                     };
                                // Y in the dialog acts only for IsNotGame torrents. It deletes the
                                // database row instead of flagging it and leaves the folder on
                                // disk; for other torrents, Y does nothing here.
                                dialog.PressY += (oo, ee) =>
                                                     {
                                                         if (torrent.IsNotGame)//不在列表文件//删除后直接退出
                                                         {
                                                             _btListCarouselData.Remove(model);
                                                             ucPosterCarousel.InitUI(_btListCarouselData,
                                                                                     ucPosterCarousel.CurrentFocusStatus);
                                                             Task.Factory.StartNew(() =>
                                                                                       {
                                                                                           Downloader.WXL_TaskPause(torrent.HTask);
                                                                                           Downloader.WXL_TaskDelete(torrent.HTask);
                                                                                           torrent.NeedDeleted = true;
                                                                                           TorrentDAL dal = new TorrentDAL();
                                                                                           dal.Delete(torrent.UniqueCode, torrent.Name);
                                                                                           Downloader.Bts.Remove(torrent);
                                                                                           Downloader.TempDownloadList.Remove(torrent.BtUrl);
                                                                                           Dispatcher.Invoke(
                                                                                               new Action(() => { dialog.Close(); }));
                                                                                       });
                                                         }
                                                     };
                                // The dialog body gets IsNotGame. Its buttons forward to
                                // dialog.KeyClick, so clicking a button fires the same PressX or
                                // PressY handlers as pressing the key.
                                UserControlDeleteTask deleteTask = new UserControlDeleteTask(torrent.IsNotGame);
                                deleteTask.btnX.Click +=
                                    (oo, ee) =>
                                        {
                                            dialog.KeyClick(Key.X);
                                        };
                                deleteTask.btnB.Click +=
                                    (oo, ee) =>
                                        {
                                            dialog.KeyClick(Key.B);
                                        };
                                deleteTask.btnY.Click +=
                                    (oo, ee) =>
                                        {
                                            dialog.KeyClick(Key.Y);
                                        };
                                dialog.Content = deleteTask;
                                // Opens the dialog. The handlers above close it from their worker
                                // tasks through the dispatcher.
                                dialog.ShowFullScreenDialog();
                            }
                            else if (torrent.IsDecompression)
                            {
                                // Called on the UI thread, so this Invoke runs the alert straight
                                // away.
                                Dispatcher.Invoke(new Action(() => { DialogHelper.Alert("解压完成，无需操作！"); }));
                            }
                            e.Handled = true;
                            return;
                        }
                    }
                    else
                    {
                        // The accelerator path. GameDAL is created up front for both the pause
                        // save and the delete flag.
                        GameAccelerator gameAccelerator = model.OriginData as GameAccelerator;
                        GameDAL gameDAL = new GameDAL();
                        if (e.Key == Key.A || e.Key == Key.Return)
                        {
                            // BTTaskManager.SyncLock is held while the shared Downloader queues
                            // and BTTaskManager's current-game fields change. The delete dialog
                            // takes the same lock.
                            lock (BTTaskManager.SyncLock)
                            {
                                // Resume checks every file on disk. Complete ones are marked done,
                                // and the rest are queued in GameDetails. The game's id and object
                                // are queued once only if at least one file is missing. Example: 3
                                // files with 1 on disk queue 2 details and the id once.
                                if (gameAccelerator.IsPause)
                                {
                                    //不存在的文件，直接完成
                                    bool isFileExsit = true;
                                    foreach (GameInfoDetail gameInfoDetail in gameAccelerator.Accelerator)
                                    {
                                        string fileName =
                                            StringHelper.GetNetworkFileName(gameInfoDetail.DownloadUrl,true);
                                        string path=Path.Combine(gameAccelerator.Path, fileName);
                                        if (Downloader.IsFileCompleted(path,50,""))
                                        {
                                            gameInfoDetail.IsDownloadCompleted = true;
                                        }
                                        else
                                        {
                                            isFileExsit = false;
                                            Downloader.GameDetails.Enqueue(gameInfoDetail);
                                        }
                                    }
                                    // When every file already exists, nothing is queued and the
                                    // game is just unpaused. The timer then sees all details
                                    // complete and moves to verification.
                                    if (!isFileExsit)
                                    {
                                        Downloader.GameIds.Enqueue(gameAccelerator.GameId);
                                        Downloader.Games.Enqueue(gameAccelerator);
                                    }
                                    gameAccelerator.IsPause = false;
                                    gameAccelerator.IsEncounteredError = false;
                                    
                                }
                                else
                                {
                                    // A non-null completion flag means all files are present. A
                                    // decompressed game just gets an alert, true goes back to
                                    // false, and false becomes true after making sure a local
                                    // poster copy exists.
                                    if (gameAccelerator.IsDownloadCompleted != null)
                                    {
                                        if (gameAccelerator.IsDownloadCompleted.Value)
                                        {
                                            if (gameAccelerator.IsDecompression)
                                            {
                                                Dispatcher.Invoke(new Action(() => DialogHelper.Alert("解压完成，无需操作！")));
                                            }
                                            else
                                            {
                                                gameAccelerator.IsDownloadCompleted = false;
                                            }
                                        }
                                        else
                                        {
                                            // The image-cache file for PosterUrl is copied into
                                            // the game folder as Msg.cache, overwriting if needed.
                                            // InitData then prefers that local poster.
                                            if (!File.Exists(gameAccelerator.Path + "\\" + "Msg.cache"))
                                            {
                                                File.Copy(
                                                    CacheableImageHelper.GetCacheFilePath(
                                                        "ImageCache", gameAccelerator.PosterUrl),
                                                    gameAccelerator.Path + "\\" + "Msg.cache", true);
                                            }
                                            gameAccelerator.IsDownloadCompleted = true;
                                        }
                                    }
                                    else
                                    {
                                        // A null flag means the game is still downloading, so A
                                        // pauses it. If it is the current game, its active detail
                                        // task is paused and the next queued game becomes current;
                                        // otherwise the game is removed from the queues.
                                        if (BTTaskManager.CurrentGameId == gameAccelerator.GameId)
                                        {
                                            Downloader.WXL_TaskPause(BTTaskManager.CurrentGameDetail.HTask);
                                            if (Downloader.GameIds.Count > 0)
                                            {
                                                // The next queued id and game are taken, then
                                                // details are dequeued until one belongs to that id.
                                                // Example: GameIds [7] and GameDetails [d5, d7] make
                                                // 7 current, skip d5 and settle on d7.
                                                BTTaskManager.CurrentGameId = Downloader.GameIds.Dequeue();
                                                BTTaskManager.CurrentGameAccelerator = Downloader.Games.Dequeue();
                                                BTTaskManager.CurrentGameDetail =
                                                    Downloader.GameDetails.Dequeue();
                                                bool needLoop = true;
                                                while (needLoop)
                                                {
                                                    if (BTTaskManager.CurrentGameDetail.GameId !=
                                                        BTTaskManager.CurrentGameId)
                                                    {
                                                        BTTaskManager.CurrentGameDetail = Downloader.GameDetails.Dequeue();
                                                    }
                                                    else
                                                    {
                                                        needLoop = false;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // With no other game queued, the leftover details
                                                // are cleared and the current fields reset to null
                                                // and 0.
                                                if (Downloader.GameDetails.Count > 0)
                                                {
                                                    Downloader.GameDetails.Clear();
                                                }
                                                BTTaskManager.CurrentGameAccelerator = null;
                                                BTTaskManager.CurrentGameDetail = null;
                                                BTTaskManager.CurrentGameId = 0;
                                            }
                                        }
                                        else
                                        {
                                            // The three queues are rebuilt without this game,
                                            // keeping the order of everything else. ToList takes a
                                            // snapshot, so the originals are not changed while
                                            // they are enumerated.
                                            Queue<int> ids = new Queue<int>();
                                            Queue<GameInfoDetail> details = new Queue<GameInfoDetail>();
                                            Queue<GameAccelerator> accelerators = new Queue<GameAccelerator>();
                                            foreach (int id in Downloader.GameIds.ToList())
                                            {
                                                if (id != gameAccelerator.GameId)
                                                {
                                                    ids.Enqueue(id);
                                                }
                                            }
                                            foreach (GameInfoDetail detail in Downloader.GameDetails.ToList())
                                            {
                                                if (detail.GameId != gameAccelerator.GameId)
                                                {
                                                    details.Enqueue(detail);
                                                }
                                            }
                                            foreach (GameAccelerator accelerator in Downloader.Games.ToList())
                                            {
                                                if (accelerator.GameId != gameAccelerator.GameId)
                                                {
                                                    accelerators.Enqueue(accelerator);
                                                }
                                            }
                                            // The filtered queues replace the shared ones while
                                            // the lock is still held, so no reader sees a mix of
                                            // old and new queues.
                                            Downloader.Games = accelerators;
                                            Downloader.GameIds = ids;
                                            Downloader.GameDetails = details;
                                        }
                                        // Set in both the current and queued cases, so the timer
                                        // shows 任务暂停 from its next tick.
                                        gameAccelerator.IsPause = true;
                                    }
                                }
                            }
                            // Saved outside the lock after every A or Return on an accelerator,
                            // including the branches that did not change IsPause.
                            gameDAL.UpdateGamePauseStatus(new GameInfo()
                            {
                                GameId = gameAccelerator.GameId,
                                IsPause = gameAccelerator.IsPause
                            });
                            e.Handled = true;
                        }
                        // Delete for accelerators. A decompressed game only gets an alert, and any
                        // other game opens the dialog.
                        if (e.Key == Key.X || e.Key == Key.F2)
                        {
                            //解压完成时不操作
                            if (gameAccelerator.IsDecompression)
                            {
                                Dispatcher.Invoke(new Action(() =>
                                                      {
                                                          DialogHelper.Alert("解压完成，无需操作！");
                                                      }));
                            }
                            else
                            {
                                ModalDialog dialog = new ModalDialog(true, false, true);
                                // X removes the game under SyncLock. The carousel model goes
                                // first, then the game leaves the download queues the same way as
                                // for pause. One difference: when no other game is queued, all
                                // three queues are cleared outright.
                                dialog.PressX += (oo, ee) =>
                                                     {
                                                         lock (BTTaskManager.SyncLock)
                                                         {
                                                             _acceleratorListCarouselData.Remove(model);
                                                             ucPosterCarousel.InitUI(_acceleratorListCarouselData,
                                                                                     ucPosterCarousel.CurrentFocusStatus);
                                                             if (BTTaskManager.CurrentGameId == gameAccelerator.GameId)
                                                             {
                                                                 if (Downloader.GameIds.Count > 0)
                                                                 {
                                                                     BTTaskManager.CurrentGameId =
                                                                         Downloader.GameIds.Dequeue();
                                                                     BTTaskManager.CurrentGameAccelerator =
                                                                         Downloader.Games.Dequeue();
                                                                     BTTaskManager.CurrentGameDetail =
                                                                         Downloader.GameDetails.Dequeue();
                                                                     bool needLoop = true;
                                                                     while (needLoop)
                                                                     {
                                                                         if (BTTaskManager.CurrentGameDetail.GameId !=
                                                                             BTTaskManager.CurrentGameId)
                                                                         {
                                                                             BTTaskManager.CurrentGameDetail = Downloader.GameDetails.Dequeue();
                                                                         }
                                                                         else
                                                                         {
                                                                             needLoop = false;
                                                                         }
                                                                     }
                                                                 }
                                                                 else
                                                                 {
                                                                     BTTaskManager.CurrentGameId = 0;
                                                                     BTTaskManager.CurrentGameAccelerator = null;
                                                                     BTTaskManager.CurrentGameDetail = null;
                                                                     Downloader.GameIds.Clear();
                                                                     Downloader.Games.Clear();
                                                                     Downloader.GameDetails.Clear();
                                                                 }
                                                             }
                                                             else
                                                             {
                                                                 Queue<int> ids = new Queue<int>();
                                                                 Queue<GameInfoDetail> details = new Queue<GameInfoDetail>();
                                                                 Queue<GameAccelerator> accelerators = new Queue<GameAccelerator>();
                                                                 foreach (int id in Downloader.GameIds.ToList())
                                                                 {
                                                                     if (id != gameAccelerator.GameId)
                                                                     {
                                                                         ids.Enqueue(id);
                                                                     }
                                                                 }
                                                                 foreach (GameInfoDetail detail in Downloader.GameDetails.ToList
                                                                     ())
                                                                 {
                                                                     if (detail.GameId != gameAccelerator.GameId)
                                                                     {
                                                                         details.Enqueue(detail);
                                                                     }
                                                                 }
                                                                 foreach (GameAccelerator accelerator in Downloader.Games.ToList())
                                                                 {
                                                                     if (accelerator.GameId != gameAccelerator.GameId)
                                                                     {
                                                                         accelerators.Enqueue(accelerator);
                                                                     }
                                                                 }
                                                                 Downloader.Games = accelerators;
                                                                 Downloader.GameIds = ids;
                                                                 Downloader.GameDetails = details;
                                                             }
                                                             // The file work runs on a worker after the lock
                                                             // block ends. It pauses each detail task and deletes
                                                             // its temp file, flags the row NeedDeleted, drops
                                                             // the game from Accelerators, removes the folder and
                                                             // temp-list keys, and closes the dialog.
                                                             Task.Factory.StartNew(() =>
                                                                                       {
                                                                                           foreach (GameInfoDetail gameInfoDetail in gameAccelerator.Accelerator)
                                                                                           {
                                                                                               Downloader.WXL_TaskPause(
                                                                                                   gameInfoDetail.HTask);
                                                                                               string fileName
                                                                                                   =
                                                                                                   StringHelper.GetNetworkFileName(
                                                                                                       gameInfoDetail.DownloadUrl,true);
                                                                                               // The temp file is identified by its URL, the game
                                                                                               // folder and the local name taken from the URL, the
                                                                                               // same name the timer uses to check completion.
                                                                                               Downloader.WXL_DelTempFile(
                                                                                                   gameInfoDetail.DownloadUrl,
                                                                                                   gameAccelerator.Path,
                                                                                                   fileName);
                                                                                           }
                                                                                           gameAccelerator.NeedDeleted = true;
                                                                                           // The row is flagged by GameId rather than deleted.
                                                                                           // The timer's finish path, by contrast, deletes the
                                                                                           // row.
                                                                                           gameDAL.UpdateGameDeleteStatus(new GameInfo()
                                                                                                                             {
                                                                                                                                 GameId =
                                                                                                                                     gameAccelerator.GameId,
                                                                                                                                 NeedDeleted =
                                                                                                                                     true
                                                                                                                             });
                                                                                           Downloader.Accelerators.Remove(gameAccelerator);
                                                                                           try
                                                                                           {
                                                                                               // Recursive delete of the game folder. A failure is
                                                                                               // only logged, so the temp-list cleanup below still
                                                                                               // runs.
                                                                                               Directory.Delete(gameAccelerator.Path, true);
                                                                                           }
                                                                                           catch (Exception)
                                                                                           {
                                                                                               LogHelper.Error("无法删除文件目录 目录：" + gameAccelerator.Path);
                                                                                           }

                                                                                           Downloader.TempDownloadList.Remove(gameAccelerator.Name);
                                                                                           Downloader.TempDownloadListOfChineseName.Remove(gameAccelerator.ChineseName);
                                                                                           Dispatcher.Invoke(new Action(() =>
                                                                                                                 {
                                                                                                                     dialog.Close();
                                                                                                                 }));
                                                                                       });
                                                         }
                                                     };
                                // Built with false and only X and B forwarded. This dialog has no
                                // PressY handler, unlike the torrent one.
                                UserControlDeleteTask deleteTask = new UserControlDeleteTask(false);
                                deleteTask.btnX.Click +=
                                    (oo, ee) =>
                                        {
                                            dialog.KeyClick(Key.X);
                                        };
                                deleteTask.btnB.Click +=
                                    (oo, ee) =>
                                        {
                                            dialog.KeyClick(Key.B);
                                        };
                                dialog.Content = deleteTask;
                                dialog.ShowFullScreenDialog();
                            }
                            // Set for both the alert and the dialog path, so the key does not
                            // reach other handlers.
                            e.Handled = true;
                            return;
                        }
                    }
                }
                else
                {
                    // No centre item: the A, Return, X or F2 press is consumed without effect.
                    e.Handled = true;
                    return;
                }
            }
            // Y or F3 opens the speed limit dialog regardless of mode or centre item.
            if (e.Key == Key.Y || e.Key == Key.F3)
            {
                AudioHelper.Play(SysAudio.点击);
                ModalDialog dialog = new ModalDialog(true, false, true);
                UserControlSpeedLimit speedLimit = new UserControlSpeedLimit();
                // A applies the speed chosen in the control and leaves the dialog open. X sets the
                // fixed value 1000000 and closes it.
                dialog.PressA += (oo, ee) =>
                                 {
                                     Downloader.SetLimitSpeed(speedLimit.Speed);
                                 };
                dialog.PressX += (oo, ee) =>
                                 {
                                     Downloader.SetLimitSpeed(1000000);
                                     dialog.Close();
                                 };
                // The control's buttons forward to dialog.KeyClick, so clicking them runs the
                // PressX and PressA handlers above.
                speedLimit.btnX.Click +=
                    (oo, ee) =>
                        {
                            dialog.KeyClick(Key.X);
                        };
                speedLimit.btnB.Click +=
                    (oo, ee) =>
                        {
                            dialog.KeyClick(Key.B);
                        };
                speedLimit.btnA.Click +=
                    (oo, ee) =>
                        {
                            dialog.KeyClick(Key.A);
                        };
                dialog.Content = speedLimit;
                dialog.ShowFullScreenDialog();
            }
        }

        #endregion

        /// <summary>
        /// Sends a real Enter keypress through KeyboardAPI. WPF treats Key.Enter and Key.Return as
        /// the same value, so it reaches UserControl_KeyDown as the A action on the focused
        /// element.
        /// </summary>
        private void btnA_Click(object sender, RoutedEventArgs e)
        {
            KeyboardAPI.KeyClick((byte) KeyInterop.VirtualKeyFromKey(Key.Enter));
        }

        /// <summary>
        /// Sends Escape. UserControl_KeyDown has no Escape case, so any effect depends on handlers
        /// outside this control.
        /// </summary>
        private void btnB_Click(object sender, RoutedEventArgs e)
        {
            KeyboardAPI.KeyClick((byte) KeyInterop.VirtualKeyFromKey(Key.Escape));
        }

        /// <summary>
        /// Sends F2, which UserControl_KeyDown treats like X and opens the delete dialog.
        /// </summary>
        private void btnX_Click(object sender, RoutedEventArgs e)
        {
            KeyboardAPI.KeyClick((byte) KeyInterop.VirtualKeyFromKey(Key.F2));
        }

        /// <summary>
        /// Sends F3, which UserControl_KeyDown treats like Y and opens the speed limit dialog.
        /// </summary>
        private void btnY_Click(object sender, RoutedEventArgs e)
        {
            KeyboardAPI.KeyClick((byte) KeyInterop.VirtualKeyFromKey(Key.F3));
        }

        /// <summary>
        /// CurrentFocusStatus is a nullable bool. The scale-down runs when it is true or unknown,
        /// so a carousel already at unfocused scale is not redrawn.
        /// </summary>
        private void ucPosterCarousel_LostFocus(object sender, RoutedEventArgs e)
        {
            if (ucPosterCarousel.CurrentFocusStatus == true || ucPosterCarousel.CurrentFocusStatus == null)
            {
                ucPosterCarousel.SetUIItemScaleByFocusStatus(false);
            }
        }

        /// <summary>
        /// The mirror of LostFocus: items are scaled up when the status is false or unknown.
        /// </summary>
        private void ucPosterCarousel_GotFocus(object sender, RoutedEventArgs e)
        {
            if (ucPosterCarousel.CurrentFocusStatus == false || ucPosterCarousel.CurrentFocusStatus == null)
            {
                ucPosterCarousel.SetUIItemScaleByFocusStatus(true);
            }
        }

        /// <summary>
        /// Clicking the carousel gives it keyboard focus, so the following key presses reach it and
        /// this control's KeyDown.
        /// </summary>
        private void ucPosterCarousel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ucPosterCarousel.Focus();
        }

        #region 下载类型切换

        /// <summary>
        /// A click on a type radio button plays the click sound and switches lists. A sender that
        /// is not a RadioButton becomes null, and updateDownloadData then does nothing.
        /// </summary>
        private  void RBtn_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.点击);
            var b = sender as RadioButton;

            updateDownloadData(b);
        }

        /// <summary>
        /// Return on a list item finds the radio button named downloadTypeRadioButton in the item's
        /// template and switches the same way as a click, then marks the key handled.
        /// </summary>
        private  void DownloadTypeListBoxItemKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                AudioHelper.Play(SysAudio.点击);
                var i = sender as ListBoxItem;
                if (i != null)
                {
                    var rb =
                        i.Template.FindName("downloadTypeRadioButton", i) as RadioButton;
                    updateDownloadData(rb);
                    
                    
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Marks the radio button inside a list item's template. It does nothing if the item or the
        /// named template part is missing.
        /// </summary>
        void setCorrespondingRadioButtonChecked(ListBoxItem item)
        {
            if (item != null)
            {
                var rb = item.Template.FindName("downloadTypeRadioButton", item) as RadioButton;
                if (rb != null)
                {
                    rb.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Switches the visible list. The radio button's content type picks the mode: TextBlock
        /// content means accelerators, anything else means BT. A cached list is reused only when
        /// its count matches the source collection; otherwise InitData rebuilds it. Example: 3
        /// cached models with 4 entries in Downloader.Bts forces a rebuild.
        /// </summary>
        void updateDownloadData(RadioButton rb)
        {
            if (rb != null)
            {
                // Polling stops during the switch. It is restarted below when the cache is reused,
                // or replaced by InitData's new timer when a rebuild is needed.
                _updateTimer.Stop();
                rb.IsChecked = true;
                var needinit = false;

                // The mode flag is set before either path, because InitData and the timer read it
                // to pick which list and source to use.
                if (rb.Content is TextBlock)
                {
                    MainHelper.IsLoadDownloadAccFirst = true;
                    if (_acceleratorListCarouselData.Count == Downloader.Accelerators.Count)
                    {
                        ucPosterCarousel.InitUI(_acceleratorListCarouselData, ucPosterCarousel.CurrentFocusStatus);
                    }
                    else
                    {
                        needinit = true;
                    }
                }
                else
                {
                    MainHelper.IsLoadDownloadAccFirst = false;
                    if (_btListCarouselData.Count == Downloader.Bts.Count)
                    {
                        ucPosterCarousel.InitUI(_btListCarouselData, ucPosterCarousel.CurrentFocusStatus);
                    }
                    else
                    {
                        needinit = true;
                    }
                }
                
                

                
                // A rebuild already focuses nothing and restarts polling itself. The reuse path
                // restores focus and restarts the stopped timer explicitly.
                if (needinit)
                {
                    InitData();
                }
                else
                {
                    ucPosterCarousel.Focus();
                    _updateTimer.Start();
                }
                

            }
        }

        #endregion

        /// <summary>
        /// Makes the type list wrap: Left on the first item jumps to the last and Right on the last
        /// jumps to the first. With two items, Left at index 0 selects index 1 and Right at index 1
        /// selects index 0.
        /// </summary>
        private void downloadTypeListBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Left)
            {
                if (downloadTypeListBox.SelectedIndex == 0)
                {
                    downloadTypeListBox.SelectedIndex = downloadTypeListBox.Items.Count - 1;
                }
            }
            else
            {
                if (e.Key == Key.Right)
                {
                    if (downloadTypeListBox.SelectedIndex == downloadTypeListBox.Items.Count - 1)
                    {
                        downloadTypeListBox.SelectedIndex = 0;
                    }
                }
            }
        }
    }
}
