using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using SystemCommon;
using SystemCommon.SysModel;
using SystemCore;
using SystemData;
using SystemData.Model;
using SystemUtility;
using Patch = SystemData.Model.Patch;

namespace SystemDownLoad
{
    /// <summary>
    /// 资源下载 线路
    /// </summary>
    public static class Downloader
    {
        public const string BT = "bt.torrent";
        public const string POSTER = "poster.jpg";

        /// <summary>
        /// Same names with a leading backslash, ready to be appended to a folder path without
        /// another separator.
        /// </summary>
        public const string BTFILE = "\\bt.torrent";
        public const string POSTERFILE = "\\poster.jpg";
        /// <summary>
        /// Folders relative to BasicSettings.Drive: game titles go under the Game folder, and
        /// torrents with IsNotGame set go under the Video folder.
        /// </summary>
        public const string GAMEFOLDER = "ValvanixData\\Game\\";
        public const string MOIVEFOLDER = "ValvanixData\\Video\\";
        /// <summary>
        /// PATCHPACKAGE and PATCHBAT point into a PPatch subfolder, while DownloadPatch saves
        /// PP2014.rar directly in the title folder.
        /// </summary>
        public const string PATCHPACKAGE = "\\PPatch\\PP2014.rar";
        public const string PATCH = "\\PPatch";
        public const string PP2014 = "PP2014.rar";
        public const string SLASH = "\\";
        public const string INFOFILE = "\\info.xml";
        public const string PATCHBAT = "\\PPatch\\ppatch2014.bat";

        #region dllimport 导入外部方法
        //导入外部方法
        /// <summary>
        /// IsXLInit 初始化 迅雷线路 1 为 线路可用 0为不可用
        /// </summary>
        public static int IsXLInit;

        /// <summary>
        /// The result of WXL_Init is stored in IsXLInit. Download, DownloadPatch and ResumeDownload
        /// call it again whenever IsXLInit is not 1.
        /// </summary>
        [DllImport("XLWarpDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int WXL_Init();

        [DllImport("XLWarpDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int WXL_UnInit();

        [DllImport("XLWarpDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int WXL_TaskStart(int hTask);

        [DllImport("XLWarpDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int WXL_TaskPause(int hTask);

        [DllImport("XLWarpDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int WXL_TaskDelete(int hTask);

        /// <summary>
        /// These query functions fill caller-owned structures and counters by reference. The only
        /// query called in this class is WXL_QueryTaskInfo.
        /// </summary>
        [DllImport("XLWarpDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int WXL_QueryBTTaskInfo(int hTask, ref BTTaskInfo pbuf);

        [DllImport("XLWarpDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void WXL_QueryBTFileInfo(int hTask, ref BTTaskInfo pbuf, int ullFileCount,
            ref ulong totalFileSize, ref ulong completeFileSize, ref double percent);

        // 创建BT下载任务，大部分下载任务都可以被BT下载替代
        [DllImport("XLWarpDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int WXL_CreateBTTask([MarshalAs(UnmanagedType.LPStr)]string szFullPath,
                [MarshalAs(UnmanagedType.LPStr)]string savePath, ref int ullFileCount);

        // speedKBps 是设置的限速值，单位是 KB/S，如果speedKBps=333，那么下载速度会被限制在333*1024 Byte/s
        [DllImport("XLWarpDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void WXL_LimitSpeed(int speedKBps);

        /// <summary>
        /// Upload limiting takes two separate speed values, one for TCP and one for other traffic.
        /// </summary>
        [DllImport("XLWarpDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void WXL_LimitUploadSpeed(int tcpSpeedKBps, int otherSpeedKBps);

        /// <summary>
        /// Returns an integer task handle that is later passed to WXL_TaskStart. Both strings are
        /// marshalled as ANSI LPStr.
        /// </summary>
        [DllImport("XLWarpDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int WXL_CreateNormalTask([MarshalAs(UnmanagedType.LPStr)]string url, [MarshalAs(UnmanagedType.LPStr)]string savePath, [MarshalAs(UnmanagedType.LPStr)]string fileName);

        [DllImport("XLWarpDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int WXL_DelTempFile(string url, string savePath, string fileName);

        /// <summary>
        /// Reports status, failure code, total and downloaded size, percent and speed through ref
        /// parameters. The BT wait loops reset all of them before each call and only look at the
        /// status.
        /// </summary>
        [DllImport("XLWarpDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void WXL_QueryTaskInfo(int hTask, ref int lTaskStatus, ref int fail_code, ref long nTotalSize, ref long nTotalDownload, ref float fPercent, ref int nSpeed);
        #endregion

        public static List<Torrent> Bts = new List<Torrent>();

        /// <summary>
        /// Patches downloaded manually. The list is kept unique by Md5 and written in full to
        /// ManualPatchPath after every manual DownloadPatch call.
        /// </summary>
        public static List<Patch> Patchs = new List<Patch>();

        /// <summary>
        /// 游戏加速器使用辅助。
        /// </summary>
        public static List<GameAccelerator> Accelerators = new List<GameAccelerator>();

        /// <summary>
        /// 正在下载游戏名列表，用于判断该游戏是否已经下载
        /// </summary>
        public static List<string> TempDownloadList = new List<string>();

        /// <summary>
        /// 正在下载游戏中文名列表，用于判断该游戏是否已经下载
        /// </summary>
        public static List<string> TempDownloadListOfChineseName = new List<string>();

        /// <summary>
        /// 基础路径
        /// </summary>
        public static string BasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PP2014");

        /// <summary>
        /// xl-gameList.xml 文件路径
        /// </summary>
        public static string XLPath = Path.Combine(BasePath, "xl-gameList.xml");

        /// <summary>
        /// 玩家手动下载补丁文件路径
        /// </summary>
        public static string ManualPatchPath = Path.Combine(BasePath, "manual-patchList.xml");

        /// <summary>
        /// These queues are filled here and drained elsewhere. The background task in
        /// PrepareForDownload also enqueues to them, so entries can appear after Download has
        /// already returned true.
        /// </summary>
        public static Queue<GameAccelerator> Games = new Queue<GameAccelerator>();
        public static Queue<GameInfoDetail> GameDetails = new Queue<GameInfoDetail>();
        public static Queue<int> GameIds = new Queue<int>();

        /// <summary>
        /// Written only by SetLimitSpeed when the requested speed is below 1000000, so it keeps its
        /// old value after a call with 1000000 or more.
        /// </summary>
        public static int LimitSpeed = 0;

        /// <summary>
        /// Decides whether an accelerator file gets a real engine handle: IsAccelerateEnabled
        /// applies to games with an empty R1, IsOnlineAccelerateEnabled to games with R1 set. When
        /// the matching flag is off, the detail's HTask is set to 0.
        /// </summary>
        public static bool IsAccelerateEnabled = false;

        public static bool IsOnlineAccelerateEnabled = false;

        /// <summary>
        /// Runs before the first use of any member. Init must run before AcceleratorInit, because
        /// AcceleratorInit adds a game's names only when its Name is not already in
        /// TempDownloadList from a torrent.
        /// </summary>
        static Downloader()
        {
            Init();
            AcceleratorInit();
        }

        /// <summary>
        /// 营方加速器游戏初始化
        /// </summary>
        private static void AcceleratorInit()
        {
            // Rebuilds GameAccelerator objects from the stored games, their detail rows and their
            // patch row.
            var gameDal = new GameDAL();
            var games = gameDal.SelectAllGames();
            if (games != null && games.Count > 0)
            {
                foreach (var item in games)
                {
                    // The Chinese name is added only together with a new Name. A game already
                    // listed by a torrent therefore adds no second entry to either list.
                    if (!TempDownloadList.Contains(item.Name))
                    {
                        TempDownloadList.Add(item.Name);
                        TempDownloadListOfChineseName.Add(item.ChineseName);
                    }

                    // Copies the stored game fields into a fresh accelerator whose Accelerator
                    // list is filled from the detail rows below.
                    var gameAccelerator = new GameAccelerator
                    {
                        GameId = item.GameId,
                        Name = item.Name,
                        ChineseName = item.ChineseName,
                        FileCount = item.FileCount,
                        PosterUrl = item.PosterUrl,
                        StartUpPath = item.StartUpPath,
                        Path = item.Path,
                        IsDownloadCompleted = item.IsDownloadCompleted,
                        IsPause = item.IsPause,
                        NeedDeleted = item.NeedDeleted,
                        Size = item.Size,
                        ExitProcesses = item.ExitProcesses,
                        Star = item.Star,
                        R1 = item.R1,
                        Accelerator = new List<GameInfoDetail>()
                    };

                    // Stored DownloadUrl and R1 values are encrypted and are decrypted here with
                    // the fixed key. An empty R1 stays an empty string and is not passed to
                    // Decrypt.
                    var details = gameDal.SelectGameDetails(item);
                    var dataEncryption = new DataEncryption();
                    if (details != null && details.Count > 0)
                    {
                        foreach (var detail in details)
                        {
                            string addr = string.Empty;
                            string r1 = string.Empty;
                            addr = dataEncryption.Decrypt(detail.DownloadUrl, "HZLYP2014");
                            if (!string.IsNullOrEmpty(detail.R1))
                            {
                                r1 = dataEncryption.Decrypt(detail.R1, "HZLYP2014");
                            }
                            var info = new GameInfoDetail
                            {
                                DownloadUrl = addr,
                                R1 = r1,
                                GameId = detail.GameId,
                                HTask = detail.HTask,
                                Sequence = detail.Sequence,
                                IsDownloadCompleted = detail.IsDownloadCompleted,
                            };
                            gameAccelerator.Accelerator.Add(info);
                        }
                    }

                    // A patch row is used only when its Url is non-empty. GameName comes from the
                    // game, not from the row.
                    var Patch = gameDal.SelectGamePatch(item);
                    if (Patch != null && !string.IsNullOrEmpty(Patch.Url))
                    {
                        gameAccelerator.Patch = new Patch
                        {
                            GameName = item.Name,
                            Md5 = Patch.Md5,
                            Path = Patch.Path,
                            Url = Patch.Url
                        };
                    }

                    // Keeps Accelerators unique by GameId even if the same records are loaded more
                    // than once.
                    if (Accelerators.Where(x => x.GameId == item.GameId).FirstOrDefault() == null)
                    {
                        Accelerators.Add(gameAccelerator);
                    }
                }
            }
        }

        /// <summary>
        /// 初始化 游戏名单add
        /// </summary>
        private static void Init()
        {
            // Database torrents are read first. The XML list is then copied into the database, and
            // both lists end up together in Bts.
            var torrents = new List<Torrent>();
            var tdal = new TorrentDAL();
            torrents = tdal.SelectAllTorrents();
            foreach (var item in torrents)
            {
                // Torrents with IsNotGame set are tracked by BtUrl and have no Chinese-name entry;
                // games are tracked by Name and ChineseName. Download(Torrent), PrepareForDownload
                // and ResumeDownload use the same key choice.
                if (item.IsNotGame)
                {
                    TempDownloadList.Add(item.BtUrl);
                }
                else
                {
                    TempDownloadList.Add(item.Name);
                    TempDownloadListOfChineseName.Add(item.ChineseName);
                }
            }

            if (File.Exists(XLPath))
            {
                // LoadFromFile may return null. In that case an empty list replaces it so the loop
                // and the AddRange below can run.
                Bts = XMLHelper<List<Torrent>>.LoadFromFile(XLPath);
                if (Bts == null)
                {
                    Bts = new List<Torrent>();
                }

                foreach (var item in Bts)
                {
                    if (string.IsNullOrEmpty(item.UniqueCode))
                    {
                        item.UniqueCode = Guid.NewGuid().ToString();
                    }

                    if (item.IsNotGame)
                    {
                        TempDownloadList.Add(item.BtUrl);
                    }
                    else
                    {
                        TempDownloadList.Add(item.Name);
                        TempDownloadListOfChineseName.Add(item.ChineseName);
                    }
                    //将BT下载任务添加到数据库里
                    tdal.UpdateOrInsert(item);
                }

                // The XML file is deleted once its entries are in the database, so this import
                // normally happens once. A failed delete is ignored, and the file is read again on
                // the next start.
                try
                {
                    File.Delete(XLPath);
                }
                catch
                { }
            }

            Bts.AddRange(torrents);
        }

        /// <summary>
        /// 限速方法 speed 为0即为不限速 默认为1000000
        /// </summary>
        /// <param name="speed"></param>
        public static void SetLimitSpeed(int speed = 1000000)
        {
            // Worked cases: speed 500 stores 500 in LimitSpeed and limits the engine to 500 KB/s.
            // Speed 0 stores 0 but sends 1000000 to the engine. Speed 2000000 leaves LimitSpeed
            // unchanged and sends 2000000.
            if (speed < 1000000)
            {
                LimitSpeed = speed;
            }
            if (speed == 0)
            {
                speed = 1000000;
            }
            WXL_LimitSpeed(speed);
        }

        /// <summary>
        /// 添加游戏加速器下载
        /// </summary>
        /// <param name="gameAccelerator"></param>
        public static bool Download(GameAccelerator gameAccelerator)
        {
            // Starts the engine once. If IsXLInit is still not 1, it kills the helper process
            // through ProcessHelper.DisposeMiniTP, initializes again and replays every saved task
            // with ResumeDownload.
            if (IsXLInit != 1)
            {
                IsXLInit = WXL_Init();
            }
            if (IsXLInit != 1)
            {
                //先kill进程
                ProcessHelper.DisposeMiniTP();
                //再初始化
                IsXLInit = WXL_Init();
                ResumeDownload();
            }

            // A title that is already queued or installed returns false without creating any
            // engine task.
            if (!NotExist(gameAccelerator.Name))
            {
                return false;
            }

            return PrepareForDownload(gameAccelerator);
        }

        /// <summary>
        /// 添加迅雷线路的BT下载文件
        /// </summary>
        /// <param name="torrent"></param>
        public static bool Download(Torrent torrent)
        {
            if (IsXLInit != 1)
            {
                IsXLInit = WXL_Init();
            }
            if (IsXLInit != 1)
            {
                //先kill进程
                ProcessHelper.DisposeMiniTP();
                //再初始化
                IsXLInit = WXL_Init();
                ResumeDownload();
            }
            // Video torrents are checked by BtUrl and games by Name, matching the keys Init put
            // into TempDownloadList.
            var name = torrent.Name;
            if (torrent.IsNotGame)
            {
                name = torrent.BtUrl;
            }
            if (!NotExist(name))
            {
                return false;
            }

            // The UniqueCode is set before PrepareForDownload saves the torrent, so the database
            // row can be deleted later by that code.
            if (string.IsNullOrEmpty(torrent.UniqueCode))
            {
                torrent.UniqueCode = Guid.NewGuid().ToString();
            }
            return PrepareForDownload(torrent);
        }

        /// <summary>
        /// 判断 游戏是否不存在
        /// </summary>
        /// <param name="name"></param>
        /// <returns>游戏不存在返回true 游戏存在返回false</returns>
        public static bool NotExist(string name)
        {
            // Checks the in-progress list first, then LocalGameHelper.LocalGames by Name. A hit in
            // either place returns false, so callers cannot tell queued titles from installed
            // ones; NotExistEx makes that distinction.
            if (TempDownloadList.Contains(name))
            {
                //游戏已经在下载!
                return false;
            }
            else if (LocalGameHelper.LocalGames.Where(x => x.Name == name).FirstOrDefault() != null)
            {
                //本地游戏名称里已经存在该游戏，游戏已经下载完成!
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断 游戏是否不存在(扩展)
        /// </summary>
        /// <param name="chineseName"></param>
        /// <returns>游戏正在下载返回null 游戏已下载返回false 不存在返回true</returns>
        public static bool? NotExistEx(string chineseName)
        {
            // Tri-state result keyed by Chinese name: null means the title is in progress, false
            // means it is installed, true means neither. Callers must compare against null, not
            // just test for false.
            if (TempDownloadListOfChineseName.Contains(chineseName))
            {
                //游戏已经在下载!
                return null;
            }
            else if (LocalGameHelper.LocalGames.Where(x => x.ChineseName == chineseName).FirstOrDefault() != null)
            {
                //本地游戏名称已经存在，游戏已经下载完成!
                return false;
            }
            return true;
        }

        /// <summary>
        /// 下载补丁文件
        /// </summary>
        /// <param name="patch"></param>
        /// <returns></returns>
        public static Patch DownloadPatch(Patch patch, bool isManual = false)
        {
            // Starts the engine the same way as Download, but after re-initializing it does not
            // call ResumeDownload.
            if (IsXLInit != 1)
            {
                IsXLInit = WXL_Init();
            }
            if (IsXLInit != 1)
            {
                //先kill进程
                ProcessHelper.DisposeMiniTP();
                //再初始化
                IsXLInit = WXL_Init();
            }

            // By default the patch goes into the game's own folder. A GameName that resolves
            // outside the Game folder, for example one containing "..", returns the patch
            // unchanged with no task created.
            if (string.IsNullOrEmpty(patch.Path))
            {
                patch.Path = BasicSettingHelper.BasicSettings.Drive + "\\ValvanixData\\Game\\" + patch.GameName;
                if (!IsUnderFolder(BasicSettingHelper.BasicSettings.Drive + "\\ValvanixData\\Game\\", patch.Path))
                {
                    return patch;
                }
            }

            // The trailing separator is harmless. CreateDirectory does nothing when the folder
            // already exists.
            Directory.CreateDirectory(patch.Path + "\\");

            // If the archive already exists, automatic callers keep it and create no task. Manual
            // callers delete it so a fresh copy is downloaded; a failed delete is logged and the
            // task is still created.
            if (File.Exists(patch.Path + "\\PP2014.rar"))
            {
                if (isManual)
                {
                    try
                    {
                        File.Delete(patch.Path + "\\PP2014.rar");
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(ex, "");
                    }
                }
                else
                {
                    return patch;
                }
            }

            // The handle is stored on the same Patch instance that is returned, so callers that
            // reassign accelerator.Patch or torrent.Patch keep the handle.
            int result = WXL_CreateNormalTask(patch.Url, patch.Path + "\\", "PP2014.rar");
            patch.HTask = result;
            WXL_TaskStart(result);
            // Only manual patches are saved to ManualPatchPath, which is how
            // ResumeManualDownloadPatch restarts them on the next start.
            if (isManual)
            {
                if (Patchs.Where(x => x.Md5 == patch.Md5).FirstOrDefault() == null)
                {
                    Patchs.Add(patch);
                }
                XMLHelper<List<Patch>>.SaveToFile(Patchs, ManualPatchPath);
            }
            return patch;
        }

        /// <summary>
        /// 继续所有任务
        /// </summary>
        public static void ResumeDownload()
        {
            // ResumeDownload replays torrents first, then accelerators, applies the deletions it
            // collected, and finally restarts manual patches.
            if (IsXLInit != 1)
            {
                IsXLInit = WXL_Init();
            }
            if (Bts == null)
            {
                Init();
            }
            if (Accelerators == null)
            {
                AcceleratorInit();
            }

            // Deletions are collected and applied after the loops because foreach over Bts and
            // Accelerators does not allow those lists to change while they are being enumerated.
            var just2Delete = new List<Torrent>();//需要被删除下载的任务
            var just2DeleteOfGameAccelerator = new List<GameAccelerator>();//需要被删除下载的任务
            var gameDAL = new GameDAL();
            foreach (var item in Bts)
            {
                if (item.NeedDeleted)
                {
                    //标记为删除 添加到删除队列里
                    just2Delete.Add(item);
                    continue;
                }
                ToDownload(item);
            }

            // The thread blocks for 2 s before the accelerators, then 300 ms before each one that
            // is not deleted. With five such accelerators the call takes at least 3.5 s.
            System.Threading.Thread.Sleep(2000);
            foreach (var item in Accelerators)
            {
                if (item.NeedDeleted)
                {
                    // Accelerator rows are deleted from the database inside the loop. Torrent rows
                    // are deleted only after the loop, by UniqueCode and Name.
                    gameDAL.Delete(item.GameId);
                    just2DeleteOfGameAccelerator.Add(item);
                    continue;
                }
                System.Threading.Thread.Sleep(300);
                ToDownload(item);
            }

            var dal = new TorrentDAL();
            foreach (var item in just2Delete)
            {
                // Removal takes the Bts entry with the marked torrent's UniqueCode (parts of a set
                // share a Name), then clears the key that Init used for that kind of torrent.
                var torrent = Bts.Where(x => x.UniqueCode == item.UniqueCode).FirstOrDefault();
                if (torrent != null)
                {
                    Bts.Remove(torrent);
                    //移除游戏下载临时名单
                    if (torrent.IsNotGame)
                    {
                        TempDownloadList.Remove(torrent.BtUrl);
                    }
                    else
                    {
                        TempDownloadList.Remove(torrent.Name);
                        TempDownloadListOfChineseName.Remove(torrent.ChineseName);
                    }

                    //从数据库删除指定数据
                    dal.Delete(torrent.UniqueCode, torrent.Name);
                }
            }

            foreach (var item in just2DeleteOfGameAccelerator)
            {
                var gameAccelerator = Accelerators.Where(x => x.GameId == item.GameId).FirstOrDefault();
                if (gameAccelerator != null)
                {
                    Accelerators.Remove(gameAccelerator);
                    //移除游戏下载临时名单
                    TempDownloadList.Remove(gameAccelerator.Name);
                    TempDownloadListOfChineseName.Remove(gameAccelerator.ChineseName);
                }
            }

            // Manual patches are restarted last. Each one passes isManual true, so an existing
            // archive is deleted and downloaded again.
            ResumeManualDownloadPatch();
        }

        /// <summary>
        /// Returns true only when the file exists, is at least size KB, and matches md5 when one is
        /// given. As a side effect, a file that is too small is deleted and false is returned.
        /// </summary>
        public static bool IsFileCompleted(string path, int size = 50, string md5 = "")
        {
            bool result = false;
            if (File.Exists(path))
            {
                var file = new FileInfo(path);
                if (file != null)
                {
                    // Uses integer division, so with the default size of 50 a file of 51199 bytes
                    // gives 49 and is deleted, while one of 51200 bytes gives 50 and is kept.
                    if (file.Length / 1024 < size)
                    {
                        file.Delete();
                    }
                    else
                    {
                        //校验md5
                        if (!string.IsNullOrEmpty(md5))
                        {
                            result = MD5Helper.GetFileMd5Code(path) == md5;
                        }
                        else
                        {
                            result = true;
                        }
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// 判断路径是否位于指定目录内
        /// </summary>
        private static bool IsUnderFolder(string folder, string path)
        {
            // Both paths are normalized and given exactly one trailing separator before the prefix
            // test. For example, folder X\Game with path X\Game\..\Other resolves to X\Other\ and
            // fails, and a sibling folder such as X\Game2 also fails because the root ends in a
            // separator.
            var root = Path.GetFullPath(folder).TrimEnd('\\') + "\\";
            var full = Path.GetFullPath(path).TrimEnd('\\') + "\\";
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Removes the .dl and .dl.cfg files next to name and ignores any errors. The result is
        /// false on every path.
        /// </summary>
        public static bool DeleteTempFile(string name)
        {
            bool result = false;
            try
            {
                if (File.Exists(name + ".dl"))
                {
                    File.Delete(name + ".dl");
                }
                if (File.Exists(name + ".dl.cfg"))
                {
                    File.Delete(name + ".dl.cfg");
                }
            }
            catch
            { }
            return result;
        }

        /// <summary>
        /// 重新启动玩家手动下载补丁
        /// </summary>
        private static void ResumeManualDownloadPatch()
        {
            // Reads the saved manual patch list and passes each entry back to DownloadPatch. That
            // call also rewrites the list file.
            if (File.Exists(ManualPatchPath))
            {
                var patches = new List<Patch>();
                patches = XMLHelper<List<Patch>>.LoadFromFile(ManualPatchPath);
                if (patches != null && patches.Count > 0)
                {
                    foreach (var item in patches)
                    {
                        DownloadPatch(item, true);
                    }
                }
            }
        }

        /// <summary>
        /// 准备 游戏加速器 下载
        /// 1下载 素材文件 素材+补丁文件 会被认为是完整的客户端。
        /// 2创建 目录该目录以游戏名 命名
        /// 3在创建迅雷下载后返回的 hTask 存储在文件资源实体里
        /// 4记录 文件资源实体 个数。
        /// 5封装客户端实体，主要用于，例如：记录客户端中文名，本地名，文件个数，位置 等。
        /// 6 添加素材任务到数据库
        /// 7把记录 添加到下载游戏列表 以便 避免重复客户端下载。
        /// </summary>
        /// <param name="accelerator">素材+补丁文件，会被认为是完整的客户端</param>
        /// <returns></returns>
        private static bool PrepareForDownload(GameAccelerator accelerator)
        {
            // The title folder is built from the accelerator Name. A Name that escapes the Game
            // folder makes the download return false before anything is created.
            var path = BasicSettingHelper.BasicSettings.Drive + "\\ValvanixData\\Game\\" + accelerator.Name;
            if (!IsUnderFolder(BasicSettingHelper.BasicSettings.Drive + "\\ValvanixData\\Game\\", path))
            {
                return false;
            }
            // LocalGameList is matched by exact string, so a folder that is already installed
            // under this path is not downloaded again.
            if (LocalGameHelper.LocalGameList.Contains(path))
            {
                return false;
            }

            Directory.CreateDirectory(path);

            int posterHTask = 0, btTask = 0;

            // Path is set before the patch step so the patch is saved in the same folder.
            accelerator.Path = path;

            //添加封面下载
            if (!File.Exists(path + "\\poster.jpg"))
            {
                // Poster and torrent tasks are started straight away. Their handles are only kept
                // in local variables, and each task is skipped when its file already exists.
                posterHTask = WXL_CreateNormalTask(accelerator.PosterUrl, path, "poster.jpg");
                WXL_TaskStart(posterHTask);

            }

            //添加BT下载
            if (!File.Exists(path + "\\bt.torrent") && !string.IsNullOrEmpty(accelerator.BtUrl))
            {
                btTask = WXL_CreateNormalTask(accelerator.BtUrl, path, "bt.torrent");
                WXL_TaskStart(btTask);
            }

            // Setting Patch.Path first makes DownloadPatch skip its own default-folder logic.
            if (accelerator.Patch != null && !File.Exists(path + "\\PP2014.rar"))
            {
                accelerator.Patch.Path = path;
                accelerator.Patch = DownloadPatch(accelerator.Patch);
            }

            //获取素材个数
            accelerator.FileCount = accelerator.Accelerator.Count;

            //插入数据库
            //构建更新数据库实体
            var gameDal = new GameDAL();
            // The record is saved before the background task below decrypts the detail URLs, so
            // Insert receives them still encrypted. AcceleratorInit decrypts them when it loads
            // them.
            var gameInfo = new GameInfo
            {
                ChineseName = accelerator.ChineseName,
                ExitProcesses = accelerator.ExitProcesses,
                FileCount = accelerator.FileCount,
                IsPause = accelerator.IsPause,
                Name = accelerator.Name,
                GameId = accelerator.GameId,
                Path = accelerator.Path,
                PosterUrl = accelerator.PosterUrl,
                Star = accelerator.Star,
                Size = accelerator.Size,
                StartUpPath = accelerator.StartUpPath,
                R1 = accelerator.R1
            };
            GamePatch gamePatch = null;
            if (accelerator.Patch != null)
            {
                gamePatch = new GamePatch
                {
                    GameId = accelerator.GameId,
                    Md5 = accelerator.Patch.Md5,
                    Path = accelerator.Patch.Path,
                    Url = accelerator.Patch.Url
                };
            }
            gameDal.Insert(gameInfo, accelerator.Accelerator, gamePatch);

            //创建线程来获取素材下载地址

            Task.Factory.StartNew(() =>
            {
                // The detail list is decrypted in place on a thread-pool task. The accelerator
                // joins Accelerators and the queues only after the loop, so Download returns true
                // before it appears there.
                var dataEncryption = new DataEncryption();
                foreach (var item in accelerator.Accelerator)
                {
                    var downloadUrl = dataEncryption.Decrypt(item.DownloadUrl, "HZLYP2014");
                    item.DownloadUrl = downloadUrl;
                    if (!string.IsNullOrEmpty(item.R1))
                    {
                        item.R1 = dataEncryption.Decrypt(item.R1, "HZLYP2014");
                    }
                    // The file name comes from the decrypted URL. A name that would land outside
                    // the title folder is skipped: its HTask is left as it was and it is not
                    // queued.
                    var fileName = StringHelper.GetNetworkFileName(downloadUrl, true);
                    if (!IsUnderFolder(accelerator.Path, accelerator.Path + "\\" + fileName))
                    {
                        continue;
                    }
                    // Uses the default 50 KB minimum and no MD5 check. A smaller partial file is
                    // deleted here before a new task is created.
                    if (!IsFileCompleted(accelerator.Path + "\\" + fileName))
                    {
                        // The accelerator's R1, not the detail's, decides which enable flag
                        // applies.
                        if (string.IsNullOrEmpty(accelerator.R1))
                        {
                            if (!Downloader.IsAccelerateEnabled)
                            {
                                item.HTask = 0;
                            }
                            else
                            {
                                item.HTask = WXL_CreateNormalTask(item.DownloadUrl, accelerator.Path, fileName);
                            }
                        }
                        else
                        {
                            if (!Downloader.IsOnlineAccelerateEnabled)
                            {
                                item.HTask = 0;
                            }
                            else
                            {
                                item.HTask = WXL_CreateNormalTask(item.DownloadUrl, accelerator.Path, fileName);
                            }
                        }
                        // Details are queued even when HTask is 0. This task never calls
                        // WXL_TaskStart for them.
                        Downloader.GameDetails.Enqueue(item);
                    }
                    else
                    {
                        item.IsDownloadCompleted = true;
                    }
                }
                Downloader.Accelerators.Add(accelerator);
                Downloader.Games.Enqueue(accelerator);
                Downloader.GameIds.Enqueue(accelerator.GameId);
            });

            // Names are added straight away rather than inside the task, so a repeated Download
            // for the same title is rejected while the background task is still running.
            TempDownloadList.Add(accelerator.Name);
            TempDownloadListOfChineseName.Add(accelerator.ChineseName);
            return true;
        }

        private static bool PrepareForDownload(Torrent torrent)
        {
            // Games go under the Game folder and torrents with IsNotGame set go under the Video
            // folder.
            var path = BasicSettingHelper.BasicSettings.Drive + "\\ValvanixData\\Game\\" + torrent.Name;
            if (torrent.IsNotGame)
            {
                path = BasicSettingHelper.BasicSettings.Drive + "\\ValvanixData\\Video\\" + torrent.Name;
            }

            // Besides the folder check, video torrents also need BtName to stay inside their
            // folder. Failing either check returns false with nothing created.
            if (!IsUnderFolder(BasicSettingHelper.BasicSettings.Drive + (torrent.IsNotGame ? "\\ValvanixData\\Video\\" : "\\ValvanixData\\Game\\"), path)
                || (torrent.IsNotGame && !IsUnderFolder(path, path + @"\" + torrent.BtName)))
            {
                return false;
            }

            if (LocalGameHelper.LocalGameList.Contains(path))
            {
                return false;
            }

            // For game torrents the Id is read as a GameDAL GameId. Convert.ToInt32 throws on
            // non-numeric text and gives 0 for null. A stored accelerator record marked
            // NeedDeleted is removed.
            if (!torrent.IsNotGame)
            {
                var gameDal = new GameDAL();
                var index = Convert.ToInt32(torrent.Id);
                var game = gameDal.SelectGame(index);
                if (game != null && game.NeedDeleted)
                {
                    gameDal.Delete(index);
                }
            }

            Directory.CreateDirectory(path);
            int posterHTask = 0;
            int btTask = 0;
            // done stays true only when the torrent file is already on disk, so the BT task can be
            // created right away.
            bool done = true;
            torrent.Path = path;
            //添加封面下载
            if (!File.Exists(path + "\\poster.jpg") && torrent.IndexOfSet == 0)
            {
                posterHTask = WXL_CreateNormalTask(torrent.PosterUrl, path, "poster.jpg");
                WXL_TaskStart(posterHTask);
            }

            //添加BT下载
            var btFile = torrent.IsNotGame ? @"\" + torrent.BtName : "\\bt.torrent";
            var btName = torrent.IsNotGame ? torrent.BtName : "bt.torrent";
            if (!File.Exists(path + btFile))
            {
                done = false;
                btTask = WXL_CreateNormalTask(torrent.BtUrl, path, btName);
                WXL_TaskStart(btTask);
            }

            // Same patch step as the accelerator path: the patch goes into this title folder
            // unless PP2014.rar already exists.
            if (torrent.Patch != null && !File.Exists(path + "\\PP2014.rar"))
            {
                torrent.Patch.Path = path;
                torrent.Patch = DownloadPatch(torrent.Patch);
            }

            int fileCount = 0;
            if (!done)
            {
                // Polls WXL_QueryTaskInfo for btTask every half second until it reports status 4,
                // or ends at a failed torrent download (status 1), leaving the torrent to the next
                // resume. At status 4 it creates the BT task from the downloaded torrent, starts it
                // if the handle is not 0, stores FileCount and saves the torrent again.
                Task.Factory.StartNew(() =>
                {
                    long totalSize = 0, completeSize = 0;
                    float fPercent = 0;
                    int speed = 0, lTaskStatus = 0, fail_code = 0;
                    bool keepPolling = true;
                    WXL_QueryTaskInfo(btTask, ref lTaskStatus, ref fail_code, ref totalSize, ref completeSize, ref fPercent, ref speed);
                    while (keepPolling)
                    {
                        if (lTaskStatus == 4)
                        {
                            torrent.HTask = WXL_CreateBTTask(path + btFile, path, ref fileCount);
                            if (torrent.HTask != 0)
                            {
                                WXL_TaskStart(torrent.HTask);
                            }
                            torrent.FileCount = fileCount;
                            var dal = new TorrentDAL();
                            dal.UpdateOrInsert(torrent);
                            break;
                        }
                        else
                        {
                            totalSize = 0;
                            completeSize = 0;
                            fPercent = 0;
                            speed = 0;
                            lTaskStatus = 0;
                            fail_code = 0;
                            System.Threading.Thread.Sleep(500);
                            WXL_QueryTaskInfo(btTask, ref lTaskStatus, ref fail_code, ref totalSize, ref completeSize, ref fPercent, ref speed);
                            keepPolling = lTaskStatus != 1;
                        }
                    }
                });
                // The torrent is listed and saved before its BT handle exists. The background task
                // saves it again once HTask and FileCount are set.
                Bts.Add(torrent);
                var torrentDal = new TorrentDAL();
                torrentDal.UpdateOrInsert(torrent);
            }
            else
            {
                // The torrent file is already present, so the BT task is created and saved
                // synchronously.
                torrent.HTask = WXL_CreateBTTask(path + btFile, path, ref fileCount);
                if (torrent.HTask != 0)
                {
                    WXL_TaskStart(torrent.HTask);
                }
                torrent.FileCount = fileCount;
                Bts.Add(torrent);
                var dal = new TorrentDAL();
                dal.UpdateOrInsert(torrent);
            }

            //添加到游戏名称记录
            if (torrent.IsNotGame)
            {
                // Uses the same key choice as Init, so NotExist rejects this title from now on.
                TempDownloadList.Add(torrent.BtUrl);
            }
            else
            {
                TempDownloadList.Add(torrent.Name);
                TempDownloadListOfChineseName.Add(torrent.ChineseName);
            }
            return true;
        }

        /// <summary>
        /// Restarts a saved accelerator. It uses the stored Path, or rebuilds one under the Game
        /// folder and returns if the Name escapes it.
        /// </summary>
        private static void ToDownload(GameAccelerator accelerator)
        {
            string path;
            if (string.IsNullOrEmpty(accelerator.Path))
            {
                path = BasicSettingHelper.BasicSettings.Drive + "\\ValvanixData\\Game\\" + accelerator.Name;
                if (!IsUnderFolder(BasicSettingHelper.BasicSettings.Drive + "\\ValvanixData\\Game\\", path))
                {
                    return;
                }
            }
            else
            {
                path = accelerator.Path;
            }

            //先从Bts 删除
            var bt = Bts.Where(x => x.Id == accelerator.GameId.ToString()).FirstOrDefault();
            // A torrent whose Id equals this GameId is removed from Bts and from the database, so
            // the accelerator replaces it. This runs during the Accelerators loop of
            // ResumeDownload, after the Bts loop has finished.
            if (bt != null)
            {
                Bts.Remove(bt);
                var dal = new TorrentDAL();
                dal.Delete(bt.UniqueCode, bt.Name);
            }

            Directory.CreateDirectory(path);

            int posterHTask = 0;

            //添加封面下载
            if (!File.Exists(path + "\\poster.jpg"))
            {
                // accelerator.Path is written only when a poster task is created here.
                posterHTask = WXL_CreateNormalTask(accelerator.PosterUrl, path, "poster.jpg");
                WXL_TaskStart(posterHTask);
                accelerator.Path = path;
            }

            if (accelerator.Patch != null && !File.Exists(path + "\\PP2014.rar"))
            {
                // Patch.Path is not changed here, so DownloadPatch uses the stored patch path, or
                // the default folder when that is empty.
                accelerator.Patch = DownloadPatch(accelerator.Patch);
            }

            if (accelerator.IsDecompression)
            {
                accelerator.IsDecompression = false;
            }

            // Becomes false once any file is incomplete. A game whose files are all present is not
            // queued.
            bool notTaskPlused = true;
            foreach (var item in accelerator.Accelerator)
            {
                var fileName = StringHelper.GetNetworkFileName(item.DownloadUrl, true);
                if (!IsUnderFolder(path, path + @"\" + fileName))
                {
                    continue;
                }
                // Completeness is checked under accelerator.Path with the 50 KB minimum, and files
                // below it are deleted.
                if (IsFileCompleted(accelerator.Path + @"\" + fileName))
                {
                    item.IsDownloadCompleted = true;
                }  
                else
                {
                    if (string.IsNullOrEmpty(accelerator.R1))
                    {
                        if (!Downloader.IsAccelerateEnabled)
                        {
                            item.HTask = 0;
                        }
                        else
                        {
                            item.HTask = WXL_CreateNormalTask(item.DownloadUrl, accelerator.Path, fileName);
                        }
                    }
                    else
                    {
                        if (!Downloader.IsOnlineAccelerateEnabled)
                        {
                            item.HTask = 0;
                        }
                        else
                        {
                            item.HTask = WXL_CreateNormalTask(item.DownloadUrl, accelerator.Path, fileName);
                        }
                    }
                    notTaskPlused = false;
                    // Paused games still get handles, but their details are not queued.
                    if (!accelerator.IsPause)
                    {
                        GameDetails.Enqueue(item);
                    }
                }
            }

            // The game and its id are queued only when it is running and has at least one
            // incomplete file.
            if (!accelerator.IsPause && !notTaskPlused)
            {
                Downloader.Games.Enqueue(accelerator);
                GameIds.Enqueue(accelerator.GameId);
            }
        }

        /// <summary>
        /// Restarts a saved torrent: creates its folder, starts any missing poster, torrent or
        /// patch tasks, then creates the BT task and pauses it if the torrent is marked paused.
        /// </summary>
        private static void ToDownload(Torrent torrent)
        {
            int posterHTask = 0;
            int fileCount;
            int btTask;
            string path;
            if (torrent.IsNotGame)
            {
                path = BasicSettingHelper.BasicSettings.Drive + "\\ValvanixData\\Video\\" + torrent.Name;
            }
            else
            {
                path = BasicSettingHelper.BasicSettings.Drive + "\\ValvanixData\\Game\\" + torrent.Name;
            }

            // An empty Path is rebuilt under the Video or Game folder of its kind, otherwise the
            // stored Path is used.
            if (string.IsNullOrEmpty(torrent.Path))
            {
                path = BasicSettingHelper.BasicSettings.Drive + (torrent.IsNotGame ? "\\ValvanixData\\Video\\" : "\\ValvanixData\\Game\\") + torrent.Name;
                if (!IsUnderFolder(BasicSettingHelper.BasicSettings.Drive + (torrent.IsNotGame ? "\\ValvanixData\\Video\\" : "\\ValvanixData\\Game\\"), path))
                {
                    return;
                }
            }
            else
            {
                path = torrent.Path;
            }

            // For videos, a BtName that leads outside the folder stops the resume with nothing
            // created.
            if (torrent.IsNotGame && !IsUnderFolder(path, path + @"\" + torrent.BtName))
            {
                return;
            }

            Directory.CreateDirectory(path);
            posterHTask = 0;
            btTask = 0;
            bool done = true;

            //添加封面下载
            if (!File.Exists(path + "\\poster.jpg") && torrent.IndexOfSet == 0)
            {
                posterHTask = WXL_CreateNormalTask(torrent.PosterUrl, path, "poster.jpg");
                WXL_TaskStart(posterHTask);
                // torrent.Path is written only when a poster task is created.
                torrent.Path = path;
            }

            //添加BT下载
            var btFile = torrent.IsNotGame ? @"\" + torrent.BtName : "\\bt.torrent";
            var btName = torrent.IsNotGame ? torrent.BtName : "bt.torrent";
            if (!File.Exists(path + btFile))
            {
                done = false;
                btTask = WXL_CreateNormalTask(torrent.BtUrl, path, btName);
                WXL_TaskStart(btTask);
            }

            if (torrent.Patch != null && !File.Exists(path + "\\PP2014.rar"))
            {
                torrent.Patch = DownloadPatch(torrent.Patch);
            }

            // IsDecompression is cleared on every resume.
            if (torrent.IsDecompression)
            {
                torrent.IsDecompression = false;
            }

            fileCount = 0;
            if (!done)
            {
                // Same status-4 wait, and end at status 1, as in PrepareForDownload, but this
                // version neither stores FileCount nor saves the torrent.
                Task.Factory.StartNew(() =>
                {
                    var totalSize = 0L;
                    var completeSize = 0L;
                    var fPercent = 0f;
                    var speed = 0;
                    var lTaskStatus = 0;
                    var fail_code = 0;
                    bool keepPolling = true;
                    WXL_QueryTaskInfo(btTask, ref lTaskStatus, ref fail_code, ref totalSize, ref completeSize, ref fPercent, ref speed);
                    while (keepPolling)
                    {
                        if (lTaskStatus == 4)
                        {
                            torrent.HTask = WXL_CreateBTTask(path + btFile, path, ref fileCount);
                            if (torrent.HTask != 0)
                            {
                                WXL_TaskStart(torrent.HTask);
                            }
                            break;
                        }
                        else
                        {
                            totalSize = 0;
                            completeSize = 0;
                            fPercent = 0;
                            speed = 0;
                            lTaskStatus = 0;
                            fail_code = 0;
                            System.Threading.Thread.Sleep(500);
                            WXL_QueryTaskInfo(btTask, ref lTaskStatus, ref fail_code, ref totalSize, ref completeSize, ref fPercent, ref speed);
                            keepPolling = lTaskStatus != 1;
                        }
                    }
                });
            }
            else
            {
                // The torrent file is present, so the BT task is created now and FileCount is
                // updated.
                torrent.HTask = WXL_CreateBTTask(path + btFile, path, ref fileCount);
                torrent.FileCount = fileCount;
                if (torrent.HTask != 0)
                {
                    WXL_TaskStart(torrent.HTask);
                }
            }
            // WXL_TaskPause receives whatever torrent.HTask holds at this point.
            if (torrent.IsPause)
            {
                WXL_TaskPause(torrent.HTask);
            }
        }
    }
}
