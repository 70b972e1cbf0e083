/*
 * Drives the download-and-install pipeline from three 2-second dispatcher timers started by
 * Manage. The accelerator tick works through one game at a time, taken from the parallel
 * Downloader.Games, GameIds and GameDetails queues: it watches the current task, switches to a
 * parsed source when progress stalls, retries a failed file up to five times, and then moves to
 * the next queued game. The patch tick extracts finished manual patches and saves the remaining
 * list. The zip tick extracts finished BT and accelerator games, registers them as local games and
 * runs their patch or updater. HasGameUnziping and HasPatchUnziping let only one game extraction
 * start while another extraction is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Threading;
using SystemData.Model;
using SystemCommon;
using SystemCommon.SysModel;
using SystemCore;
using SystemUtility;
using SevenZip;

namespace SystemDownLoad
{
    /// <summary>
    /// Static state is shared by every timer tick. Only the accelerator tick takes SyncLock; the
    /// zip and patch ticks read and write the unzip flags without it.
    /// </summary>
    public static class BTTaskManager
    {
        /// <summary>
        /// Created and started by Manage, and never stopped in this class.
        /// </summary>
        private static DispatcherTimer _zipTimer, _manualPatchTimer, _gameAcceleratorTimer;
        /// <summary>
        /// Stall score for the current task, measured in accelerator ticks. A source switch needs
        /// 15 or more.
        /// </summary>
        private static long _timeCounter;
        /// <summary>
        /// Counts retries of a file that failed its completion check. At 5 the game is marked as
        /// failed and skipped.
        /// </summary>
        private static long _fileErrorCounter;
        /// <summary>
        /// CurrentGameAccelerator, CurrentGameDetail and CurrentGameId are set and cleared
        /// together. The accelerator tick only acts when all three point at the same game id.
        /// </summary>
        public  static GameAccelerator CurrentGameAccelerator;
        public static GameInfoDetail CurrentGameDetail;
        /// <summary>
        /// Public so that code outside this class can take the same lock as the accelerator tick
        /// before it touches the current-game fields.
        /// </summary>
        public static object SyncLock;
        public static int CurrentGameId;

        /// <summary>
        /// True while a game archive is being extracted. It is set just after UnZipGame is called
        /// and cleared in the game's finished callback.
        /// </summary>
        public static bool HasGameUnziping { get; set; }
        /// <summary>
        /// Set by a patch extraction's progress event and cleared in its finished event.
        /// </summary>
        public static bool HasPatchUnziping { get; set; }
        static BTTaskManager()
        {
            _timeCounter = 0;
            _fileErrorCounter = 0;
            CurrentGameAccelerator = null;
            CurrentGameDetail = null;
            SyncLock = new object();
            CurrentGameId = 0;
        }

        /// <summary>
        /// Each call resets both unzip flags, takes the first queued game when all three queues
        /// hold items, and creates and starts three new timers. DispatcherTimer ticks run on the
        /// dispatcher of the thread that created it, so this should be called from that thread.
        /// </summary>
        public static void Manage()
        {
            HasGameUnziping = false;
            HasPatchUnziping = false;
            // The three queues are dequeued in step here, so a game is only taken when each queue
            // has an entry.
            if (Downloader.Games.Count>0 && Downloader.GameIds.Count>0 && Downloader.GameDetails.Count>0)
            {
                CurrentGameAccelerator = Downloader.Games.Dequeue();
                CurrentGameDetail = Downloader.GameDetails.Dequeue();
                CurrentGameId = Downloader.GameIds.Dequeue();
            }

            _zipTimer = new DispatcherTimer();
            _zipTimer.Interval = new TimeSpan(0, 0, 2);
            _zipTimer.Tick += ZipTimerTick;
            _zipTimer.Start();

            _manualPatchTimer = new DispatcherTimer();
            _manualPatchTimer.Interval = new TimeSpan(0, 0, 2);
            _manualPatchTimer.Tick += ManualPatchTimerTick;
            _manualPatchTimer.Start();

            _gameAcceleratorTimer = new DispatcherTimer();
            _gameAcceleratorTimer.Interval = new TimeSpan(0, 0, 2);
            _gameAcceleratorTimer.Tick+=GameAcceleratorTimerTick;
            _gameAcceleratorTimer.Start();
        }
        /// <summary>
        /// Every 2 seconds, moves the current game through its download states under SyncLock. When
        /// no game is current and all three queues have items, it takes the next one.
        /// </summary>
        private static void GameAcceleratorTimerTick(object sender, EventArgs e)
        {
            lock (SyncLock)
            {
                // CurrentGameDetail is dereferenced here with no null check, so it must be set
                // whenever CurrentGameAccelerator is set.
                if (CurrentGameAccelerator != null && CurrentGameId > 0 && CurrentGameId == CurrentGameDetail.GameId && CurrentGameAccelerator.GameId == CurrentGameId)
                {
                    long dataCurSize = 0, sessionSpeedFromSvr = 0;
                    float totalPercent = 0;
                    int getTaskInfo = 0, taskStatus = 0, getPeerInfo = 0;
                    // With a task handle, the stall score grows by how the task is going. When the
                    // task reports no info and no data, the score rises by 2, so 8 ticks (16 s)
                    // reach 16. With no info and a size of 50 KiB or less, it rises by 3, reaching
                    // 15 in 5 ticks. With no info and more than 50 KiB, it rises by 1, needing 15
                    // ticks (30 s). Any tick that does return info resets the score to 0.
                    if (CurrentGameDetail.HTask > 0)
                    {
                        Downloader.WXL_QueryTaskInfo(CurrentGameDetail.HTask, ref taskStatus, ref getPeerInfo, ref dataCurSize, ref sessionSpeedFromSvr, ref totalPercent, ref getTaskInfo);
                        if (getTaskInfo == 0 && dataCurSize == 0)
                            _timeCounter += 2;
                        else if (getTaskInfo == 0 && dataCurSize > 50 * 1024)
                            _timeCounter++;
                        else if (getTaskInfo == 0 && dataCurSize <= 50 * 1024)
                            _timeCounter = _timeCounter + 3;
                        else
                            _timeCounter = 0;
                    }
                    else
                    {
                        // Without a task handle, these values send the code straight into the
                        // source-switch branch below.
                        taskStatus = 1;
                        _timeCounter = 15;
                    }
                   
                    // A status of 1 with a score below 15 does not switch the source. It falls
                    // into the branch at the end, which calls WXL_TaskStart again.
                    if (taskStatus == 1 && _timeCounter >= 15/*30秒内还没有下载成功，则换源*/)
                    {
                        // The old task is paused and then deleted before its temp file is removed.
                        if (CurrentGameDetail.HTask > 0)
                        {
                            Downloader.WXL_TaskPause(CurrentGameDetail.HTask);
                            Downloader.WXL_TaskDelete(CurrentGameDetail.HTask);
                        }
                        var fileName = StringHelper.GetNetworkFileName(CurrentGameDetail.DownloadUrl, true);
                        // Local temp files are only touched when the engine reports 1 here. Any
                        // other result leaves everything as it is, and the source switch is tried
                        // again on the next tick.
                        var result = Downloader.WXL_DelTempFile(CurrentGameDetail.DownloadUrl,CurrentGameAccelerator.Path,fileName);
                        var path = Path.Combine(CurrentGameAccelerator.Path, fileName + Constant.SUFFIX);
                        var cfgPath = Path.Combine(CurrentGameAccelerator.Path, fileName + Constant.TEMP_SUFFIX);
                        // Stays true when no task existed or neither file is present, so the
                        // switch can go ahead.
                        var tempFilesDeleted = true;
                        if (result == 1)
                        {
                            if (CurrentGameDetail.HTask > 0)
                            {
                                if (File.Exists(path) || File.Exists(cfgPath))
                                {
                                    try
                                    {
                                        // File.Delete does not throw for a file that does not
                                        // exist, so removing both is fine even when only one of
                                        // them exists.
                                        File.Delete(path);
                                        File.Delete(cfgPath);
                                        tempFilesDeleted = true;
                                    }
                                    catch (Exception)
                                    {
                                        tempFilesDeleted = false;
                                    }
                                }
                            }
                            else
                                tempFilesDeleted = true;

                            if (tempFilesDeleted)
                            {
                                // Parsing runs on the thread pool and is not awaited. The lambda
                                // reads CurrentGameDetail when it runs, not when it is queued. The
                                // check below only succeeds once CTDiskHelper.Source already holds
                                // R1 with a URL, so a parse started on this tick is used on a
                                // later tick.
                                Task.Factory.StartNew(()=> { if (!string.IsNullOrEmpty(CurrentGameDetail.R1) && CTDiskHelper.Source.Item1 != CurrentGameDetail.R1) { CTDiskHelper.ParseDownLoadUrl(CurrentGameDetail.R1, fileName, Global.ServerUrl); } });
                                if (CTDiskHelper.Source.Item1 == CurrentGameDetail.R1 && !string.IsNullOrEmpty(CTDiskHelper.Source.Item2))
                                {
                                    // The new handle is written to the matching Sequence entry
                                    // inside Downloader.Accelerators, so later ticks query the new
                                    // task through that entry.
                                    var accelerator = Downloader.Accelerators.Where(x => x.GameId == CurrentGameId).FirstOrDefault();
                                    if (accelerator != null)
                                    {
                                        var url = string.IsNullOrEmpty(CTDiskHelper.Source.Item2) ? CurrentGameDetail.DownloadUrl : CTDiskHelper.Source.Item2;
                                        var htask = Downloader.WXL_CreateNormalTask(url, CurrentGameAccelerator.Path, fileName);
                                        var detail = accelerator.Accelerator.Where(x => x.Sequence == CurrentGameDetail.Sequence).FirstOrDefault();
                                        if (detail != null)
                                            detail.HTask = htask;
                                        Downloader.WXL_TaskStart(htask);
                                        // The stall score is reset only when a replacement task
                                        // was actually started. Otherwise the next tick comes back
                                        // into this branch.
                                        _timeCounter = 0;
                                    }
                                }
                            }
                        }
                    }
                    else if (taskStatus != 3)
                    {
                        // Status 3 is left alone. Status 4 checks the file on disk, and any other
                        // status restarts the current task.
                        if (taskStatus == 4)
                        {
                            var fileName = StringHelper.GetNetworkFileName(CurrentGameDetail.DownloadUrl, true);
                            var accelerator = Downloader.Accelerators.Where(x => x.GameId == CurrentGameId).FirstOrDefault();
                            if (CurrentGameDetail.GameId == CurrentGameAccelerator.GameId)
                            {
                                var exist = Path.Combine(CurrentGameAccelerator.Path, fileName);
                                // The completion check is given the target path, 50 and an empty
                                // string.
                                if (!Downloader.IsFileCompleted(exist,50,""))//下载出错
                                {
                                    // After five restarts from the parsed source, the game is
                                    // flagged and paused, and the pipeline moves on.
                                    if (_fileErrorCounter >= 5)
                                    {
                                        if (accelerator != null)
                                        {
                                            accelerator.IsEncounteredError = true;
                                            accelerator.IsPause = true;
                                        }
                                        if (Downloader.GameIds.Count>0 && Downloader.Games.Count>0)
                                        {
                                            // The next game id and accelerator are dequeued
                                            // together. Details are then dequeued until one
                                            // matches the new id, and the entries skipped along
                                            // the way are dropped. For example, if the current
                                            // detail is for game 7 and the next id is 9, details
                                            // are taken until one with GameId 9 is found.
                                            CurrentGameId = Downloader.GameIds.Dequeue();
                                            CurrentGameAccelerator = Downloader.Games.Dequeue();
                                            var search = true;
                                            while (search)
                                            {
                                                if (CurrentGameDetail.GameId != CurrentGameId)
                                                    CurrentGameDetail = Downloader.GameDetails.Dequeue();
                                                else
                                                    search = false;
                                            }
                                        }
                                        else
                                        {
                                            // With no further game queued, any leftover details
                                            // are cleared and all three fields are nulled. This
                                            // lets the idle branch at the bottom take the next
                                            // queued game later.
                                            if(Downloader.GameDetails.Count>0)
                                                Downloader.GameDetails.Clear();
                                            CurrentGameAccelerator = null;
                                            CurrentGameDetail = null;
                                            CurrentGameId = 0;
                                        }
                                        _fileErrorCounter = 0;
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // The same background parse and later-tick pickup as
                                            // in the source-switch branch.
                                            Task.Factory.StartNew(()=> { if (!string.IsNullOrEmpty(CurrentGameDetail.R1) && CTDiskHelper.Source.Item1 != CurrentGameDetail.R1) { CTDiskHelper.ParseDownLoadUrl(CurrentGameDetail.R1, fileName, Global.ServerUrl); } });
                                            if (CTDiskHelper.Source.Item1 == CurrentGameDetail.R1 && !string.IsNullOrEmpty(CTDiskHelper.Source.Item2) && accelerator != null)
                                            {
                                                // The retry counter only grows when a replacement
                                                // task is really started. If no parsed URL is ready
                                                // yet, the file is checked again on the next tick
                                                // without counting a retry.
                                                _fileErrorCounter++;
                                                var url = string.IsNullOrEmpty(CTDiskHelper.Source.Item2) ? CurrentGameDetail.DownloadUrl : CTDiskHelper.Source.Item2;
                                                var htask = Downloader.WXL_CreateNormalTask(url, CurrentGameAccelerator.Path, fileName);
                                                var detail = accelerator.Accelerator.Where(x => x.Sequence == CurrentGameDetail.Sequence).FirstOrDefault();
                                                if (detail != null)
                                                    detail.HTask = htask;
                                                Downloader.WXL_TaskStart(htask);
                                            }
                                        }
                                        catch
                                        {
                                            // Any exception while retrying is handled like the
                                            // fifth failure. The game is flagged and paused, and
                                            // the next one is selected in the same way.
                                            if (accelerator != null)
                                            {
                                                accelerator.IsEncounteredError = true;
                                                accelerator.IsPause = true;
                                            }
                                            if (Downloader.GameIds.Count > 0 && Downloader.Games.Count > 0)
                                            {
                                                CurrentGameId = Downloader.GameIds.Dequeue();
                                                CurrentGameAccelerator = Downloader.Games.Dequeue();
                                                var search = true;
                                                while (search)
                                                {
                                                    if (CurrentGameDetail.GameId != CurrentGameId)
                                                        CurrentGameDetail = Downloader.GameDetails.Dequeue();
                                                    else
                                                        search = false;
                                                }
                                            }
                                            else
                                            {
                                                if (Downloader.GameDetails.Count > 0)
                                                    Downloader.GameDetails.Clear();
                                                CurrentGameAccelerator = null;
                                                CurrentGameDetail = null;
                                                CurrentGameId = 0;
                                            }
                                            _fileErrorCounter = 0;
                                        }
                                    }
                                }
                                else//下载完成的过程--》待解压
                                {
                                    // The details queue can hold several entries for one game.
                                    // Each completed file moves to the next detail, and the game
                                    // changes only when that detail belongs to another id.
                                    _fileErrorCounter = 0;
                                    if (Downloader.GameDetails.Count>0)
                                        CurrentGameDetail = Downloader.GameDetails.Dequeue();

                                    // If the details queue was empty, CurrentGameDetail is left
                                    // unchanged, and the same detail is checked again on the next
                                    // tick.
                                    if (CurrentGameDetail.GameId != CurrentGameId && Downloader.GameIds.Count > 0 && Downloader.Games.Count>0)
                                    {
                                        CurrentGameId = Downloader.GameIds.Dequeue();
                                        CurrentGameAccelerator = Downloader.Games.Dequeue();
                                    }
                                }
                            }
                        }
                        else
                        {
                            // This also covers status 1 before the stall score reaches 15.
                            Downloader.WXL_TaskStart(CurrentGameDetail.HTask);
                        }
                    }
                }
                else if(CurrentGameAccelerator ==null && CurrentGameId ==0 && CurrentGameDetail ==null && Downloader.Games.Count>0 && Downloader.GameIds.Count>0 && Downloader.GameDetails.Count>0)
                {
                    // Reached only when nothing is current, so a game queued after the pipeline
                    // went idle is picked up here.
                    CurrentGameAccelerator = Downloader.Games.Dequeue();
                    CurrentGameDetail = Downloader.GameDetails.Dequeue();
                    CurrentGameId = Downloader.GameIds.Dequeue();
                }
            }
        }

        /// <summary>
        /// Every 2 seconds, polls each manual patch task. Each one that reports status 4 has its
        /// archive, named by Downloader.PP2014, extracted into the patch folder. Unlike game
        /// extraction, this does not check the unzip flags first.
        /// </summary>
        private static void ManualPatchTimerTick(object sender, EventArgs e)
        {
            if (Downloader.Patchs.Count > 0)
            {
                // Completed patches are collected and removed after the loop, because removing
                // them inside the foreach would change the list while it is being enumerated.
                List<Patch> completeds = new List<Patch>();
                foreach (var p in Downloader.Patchs)
                {
                    long dataCurSize = 0, sessionSpeedFromSvr = 0;
                    float totalPercent = 0;
                    int getTaskInfo = 0, taskStatus = 0, getPeerInfo = 0;
                    Downloader.WXL_QueryTaskInfo(p.HTask, ref taskStatus, ref getPeerInfo, ref dataCurSize, ref sessionSpeedFromSvr, ref totalPercent, ref getTaskInfo);
                    if (taskStatus == 4)
                    {
                        completeds.Add(p);
                        var zipUtils = new SevenZipUtils();
                        zipUtils.ExtractPatchProcessing += (s, e1) => HasPatchUnziping = true;
                        // The updater is only launched when the patch folder already holds a
                        // Game.xml, meaning a game has been registered there.
                        zipUtils.ExtractPatchFinished += (s, e1) => { p.IsCompleted = true; HasPatchUnziping = false; if (File.Exists(p.Path + @"\Game.xml")) ProcessHelper.StartPatch(p.Path + @"\Update.exe"); };
                        zipUtils.UnZipPatch(p.Path + @"\" + Downloader.PP2014, p.Path, @"\");
                    }
                }
                if (completeds.Count > 0)
                {
                    foreach (var c in completeds)
                    {
                        Downloader.Patchs.Remove(c);
                    }
                    // The remaining list is written back only when something was removed. Patches
                    // that are still downloading stay listed for the next run.
                    XMLHelper<List<Patch>>.SaveToFile(Downloader.Patchs, Downloader.ManualPatchPath);
                }
            }
        }

        /// <summary>
        /// Every 2 seconds, starts extracting at most one game across both the BT list and the
        /// accelerator list. Once the first start sets HasGameUnziping, every later item fails its
        /// gate until that extraction's finished callback clears the flag.
        /// </summary>
        private static void ZipTimerTick(object sender, EventArgs e)
        {
            if (Downloader.Bts.Count > 0)
            {
                foreach (var item in Downloader.Bts)
                {
                    var htask = item.HTask;
                    var p = new BTTaskInfo();
                    Downloader.WXL_QueryBTTaskInfo(htask, ref p);
                    // A BT item needs status 11 from the BT query, must not be flagged IsNotGame,
                    // must have IsDownloadCompleted set to true and must not be extracted yet. No
                    // game or patch extraction can be running.
                    if (p.lTaskStatus == 11 && !item.IsNotGame && item.IsDownloadCompleted != null && !item.IsDecompression && item.IsDownloadCompleted.Value && !HasGameUnziping && !HasPatchUnziping)
                    {
                        var zipUtils = new SevenZipUtils();
                        // The progress args are cast to SevenZip.PercentDoneEventArgs, and
                        // PercentDone is copied to the item for display.
                        zipUtils.ExtractGameProcessing = (o, fe) => item.Percent = ((SevenZip.PercentDoneEventArgs)fe).PercentDone;
                        // Runs when the game archive finishes. It registers the folder and the
                        // game, clears the game flag, and then either extracts a pending patch or
                        // launches Update.exe.
                        zipUtils.ExtractGameFinished = (o, fe) =>
                        {
                            item.PrepareFinished = true;
                            // The folder list is saved only when a new path is added, so
                            // duplicates are never written.
                            if (!LocalGameHelper.LocalGameList.Contains(item.Path)) { LocalGameHelper.LocalGameList.Add(item.Path); XMLHelper<List<string>>.SaveToFile(LocalGameHelper.LocalGameList, LocalGameHelper.LGPath); }
                            // The poster path and the Game.xml location both sit inside the game
                            // folder.
                            var localGame = new LocalGame() { ExitProcesses = item.ExitProcesses, ChineseName = item.ChineseName, Name = item.Name, Size = item.Size, StartUpPath = item.StartUpPath, Star = item.Star, PosterPath = item.Path + @"\poster.jpg", Id = item.Id, Path = item.Path, DownloadCompleteTime = DateTime.Now };
                            // Games are de-duplicated by ChineseName. A second game with the same
                            // Chinese name is neither added nor saved to Game.xml.
                            if (LocalGameHelper.LocalGames.Where(x => x.ChineseName == localGame.ChineseName).FirstOrDefault() == null)
                            {
                                LocalGameHelper.LocalGames.Add(localGame);
                                XMLHelper<LocalGame>.SaveToFile(localGame, item.Path + @"\Game.xml");
                            }
                            HasGameUnziping = false;
                            // Update.exe is only launched or patched when Game.7z is still in the
                            // folder.
                            var source = item.Path + @"\Game.7z";
                            if (File.Exists(source))
                            {
                                // A pending patch is extracted first, and Update.exe starts from
                                // its finished event, so the updater runs after the patch files
                                // are in place.
                                if (item.Patch != null && !item.Patch.IsCompleted)
                                {
                                    var zipUtilPatch = new SevenZipUtils();
                                    zipUtilPatch.ExtractPatchProcessing += (s, e1) => HasPatchUnziping = true;
                                    zipUtilPatch.ExtractPatchFinished += (s, e1) => { HasPatchUnziping = false; item.Patch.IsCompleted = true; ProcessHelper.StartPatch(item.Path + @"\Update.exe"); };
                                    zipUtilPatch.UnZipPatch(item.Path + @"\" + Downloader.PP2014, item.Path, @"\");
                                }
                                else
                                    ProcessHelper.StartPatch(item.Path + @"\Update.exe");
                            }
                        };
                        // An empty patch name is passed when the item has no patch.
                        var patchName = "";
                        if (item.Patch != null)
                            patchName = item.Patch.Name;
                        zipUtils.UnZipGame(item.Path, item.Path, patchName);
                        // IsDecompression stops this item from being picked again on later ticks,
                        // whatever the extraction does.
                        HasGameUnziping = true;
                        item.IsDecompression = true;
                    }
                }
            }
            // The same flow as for BT items. Here there is no BT status or IsNotGame check, and
            // the local game Id comes from GameId instead of Id.
            if (Downloader.Accelerators.Count > 0)
            {
                foreach (var item in Downloader.Accelerators)
                {
                    // The flags are checked per item, so a game started in the BT loop on this
                    // tick blocks this whole loop.
                    if (item.IsDownloadCompleted != null && item.IsDownloadCompleted.Value && !item.IsDecompression &&!HasGameUnziping && !HasPatchUnziping)
                    {
                        var zipUtils = new SevenZipUtils();
                        zipUtils.ExtractGameProcessing = (o, fe) => item.Percent = ((SevenZip.PercentDoneEventArgs)fe).PercentDone;
                        zipUtils.ExtractGameFinished = (o, fe) =>
                        {
                            item.PrepareFinished = true;
                            if (!LocalGameHelper.LocalGameList.Contains(item.Path)) { LocalGameHelper.LocalGameList.Add(item.Path); XMLHelper<List<string>>.SaveToFile(LocalGameHelper.LocalGameList, LocalGameHelper.LGPath); }
                            // GameId is stored as text to fill the string Id of LocalGame.
                            var localGame = new LocalGame() { ExitProcesses = item.ExitProcesses, ChineseName = item.ChineseName, Name = item.Name, Size = item.Size, StartUpPath = item.StartUpPath, Star = item.Star, PosterPath = item.Path + @"\poster.jpg", Id = item.GameId.ToString(), Path = item.Path, DownloadCompleteTime = DateTime.Now };
                            if (LocalGameHelper.LocalGames.Where(x => x.ChineseName == localGame.ChineseName).FirstOrDefault() == null)
                            {
                                LocalGameHelper.LocalGames.Add(localGame);
                                XMLHelper<LocalGame>.SaveToFile(localGame, item.Path + @"\Game.xml");
                            }
                            HasGameUnziping = false;
                            var source = item.Path + @"\Game.7z";
                            if (File.Exists(source))
                            {
                                if (item.Patch != null && !item.Patch.IsCompleted)
                                {
                                    var zipUtilPatch = new SevenZipUtils();
                                    zipUtilPatch.ExtractPatchProcessing += (s, e1) => HasPatchUnziping = true;
                                    zipUtilPatch.ExtractPatchFinished += (s, e1) => { item.Patch.IsCompleted = true; HasPatchUnziping = false; ProcessHelper.StartPatch(item.Path + @"\Update.exe"); };
                                    zipUtilPatch.UnZipPatch(item.Path + @"\" + Downloader.PP2014, item.Path, @"\");
                                }
                                else
                                    ProcessHelper.StartPatch(item.Path + @"\Update.exe");
                            }
                        };
                        var patchName = "";
                        if (item.Patch != null)
                            patchName = item.Patch.Name;
                        zipUtils.UnZipGame(item.Path, item.Path, patchName);
                        HasGameUnziping = true;
                        item.IsDecompression = true;
                    }
                }
            }
        }
    }
}
