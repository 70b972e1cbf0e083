/*
 * Tests here drive the download library end to end against a local GameServer, which the static
 * constructor starts once. The static constructor also points the library's config folder, server
 * address and drive setting into a fresh temporary root. Serve writes seeded random files into the
 * served folder and returns their URL and MD5, so each test can compare what arrives byte for
 * byte. WPF timers do not run here, so tests call BTTaskManager's private timer handlers through
 * Tick, usually looping them inside WaitFor until a file appears. NoBusyPolling samples the
 * engine's query counter over one second to check that nothing spins on it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using SystemCommon;
using SystemCommon.SysModel;
using SystemCore;
using SystemData.Model;
using SystemDownLoad;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// The download library (013) through Downloader and BTTaskManager, with the engine stand-in
    /// (stubs/XLWarpDll) fetching from the GameServer stand-in on 127.0.0.1. Downloader's state is
    /// static, so these tests run one after another in this class. Folders are joined with "\" as
    /// the library joins them, which on Linux makes one name of each path.
    /// </summary>
    [Collection("LocalGameHelper")]
    public class DownloaderTests
    {
        /// <summary>
        /// Key handed to GameServer.Encrypt for download addresses and share names;
        /// QueuedGameComesBackFromTheStoreDecrypted expects the library to read them back in plain
        /// form, so it has to match the key the library decrypts with.
        /// </summary>
        const string Key = "HZLYP2014";
        /// <summary>
        /// A new GUID per run keeps repeated runs from reading each other's files; every path the
        /// tests create lies under this root.
        /// </summary>
        static readonly string Root = Path.Combine(Path.GetTempPath(), "downloader-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The server is rooted at Root/data, so a file written here is fetched as Server.Url +
        /// "files/" + name, which is the address Serve returns.
        /// </summary>
        static readonly string Files = Path.Combine(Root, "data", "files");
        /// <summary>
        /// One server serves every test in the class; it is started in the static constructor and
        /// never stopped.
        /// </summary>
        static readonly GameServer.GameServer Server;

        static DownloaderTests()
        {
            // The library keeps its lists under the user's application data folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(Root, "appdata")).FullName);
            // Created up front because File.WriteAllBytes in Serve does not create missing
            // folders.
            Directory.CreateDirectory(Files);
            // The server gets a free port and serves Root/data; Start returns the server itself,
            // so the started instance is what gets stored.
            Server = new GameServer.GameServer(GameServer.GameServer.FreePort(), Path.Combine(Root, "data")).Start();
            Global.ServerUrl = Server.Url;
            // The drive setting lies under Root; GameFolder appends backslash paths to it.
            BasicSettingHelper.BasicSettings.Drive = Path.Combine(Root, "drive");
        }

        /// <summary>Puts size random bytes on the file server; gives its address and MD5.</summary>
        static string Serve(string name, int size, out string md5)
        {
            // The array length is the exact file size; for example, 60000 bytes gives a 60000-byte
            // file on the server.
            var bytes = new byte[size];
            // Seeding with the name's hash gives the same bytes for the same name within one
            // process. .NET randomises string hashes per process, so the content differs between
            // runs, and tests rely only on the MD5 taken below.
            new Random(name.GetHashCode()).NextBytes(bytes);
            File.WriteAllBytes(Path.Combine(Files, name), bytes);
            // The MD5 is read back from disk with the same helper the assertions use on the
            // downloaded copy, so both sides are hashed the same way.
            md5 = MD5Helper.GetFileMd5Code(Path.Combine(Files, name));
            return Server.Url + "files/" + name;
        }

        /// <summary>
        /// With Drive "/tmp/downloader-x/drive", GameFolder("GameA") is
        /// "/tmp/downloader-x/drive\ValvanixData\Game\GameA", a single entry inside
        /// /tmp/downloader-x on Linux.
        /// </summary>
        static string GameFolder(string name) => BasicSettingHelper.BasicSettings.Drive + "\\ValvanixData\\Game\\" + name;

        /// <summary>
        /// Polls done every 200 ms. It fails the test by assertion once the limit (20 s by default)
        /// is passed, instead of returning false, so a caller never continues after a timeout.
        /// </summary>
        static void WaitFor(Func<bool> done, int seconds = 20)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out");
                Thread.Sleep(200);
            }
        }

        /// <summary>The engine stand-in's count of WXL_QueryTaskInfo calls.</summary>
        [DllImport("XLWarpDll.dll")]
        static extern long XLStub_QueryCount();

        /// <summary>Fails while something queries the engine without pause (the tests' own waits query at most 20 times a second).</summary>
        static void NoBusyPolling()
        {
            // The first second lets work started by the test settle before counting begins.
            Thread.Sleep(1000);
            var queries = XLStub_QueryCount();
            Thread.Sleep(1000);
            // WaitFor-style loops make about 5 queries a second, so 1000 or more in one second can
            // only come from a loop that never pauses.
            Assert.True(XLStub_QueryCount() - queries < 1000, "the engine is polled without pause");
        }

        /// <summary>One tick of one of BTTaskManager's timers (WPF's DispatcherTimer does not run here).</summary>
        static void Tick(string handler) =>
            typeof(BTTaskManager).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { null, EventArgs.Empty });

        [Fact]
        public void GameFilesArriveThroughTheSupervisor()
        {
            // 60000 bytes keeps the poster above 50 × 1024 = 51200 bytes, the size below which
            // TooSmallFileIsDeleted sees a file rejected.
            var poster = Serve("a-poster.jpg", 60000, out var posterMd5);
            var part = Serve("game-a.bin", 300000, out var partMd5);
            // The flag is static and stays set for the tests that run after this one.
            Downloader.IsAccelerateEnabled = true;
            // Downloader's lists are static, so entries left by earlier tests in the class are
            // removed first.
            Downloader.Games.Clear();
            Downloader.GameDetails.Clear();
            Downloader.GameIds.Clear();
            // DownloadUrl is encrypted with Key, as the server hands it out; the library has to
            // decrypt it to fetch game-a.bin.
            var game = new GameAccelerator
            {
                GameId = 101, Name = "GameA", ChineseName = "游戏A", PosterUrl = poster,
                Accelerator = new List<GameInfoDetail> { new GameInfoDetail { GameId = 101, Sequence = 1, DownloadUrl = GameServer.GameServer.Encrypt(part, Key) } }
            };

            // Download only accepts the game; the wait below covers the asynchronous step that
            // places it in Accelerators.
            Assert.True(Downloader.Download(game));
            WaitFor(() => Downloader.Accelerators.Contains(game));
            // The three current-game fields are reset together inside SyncLock, so the ticks below
            // run with no current game set.
            lock (BTTaskManager.SyncLock)
            {
                BTTaskManager.CurrentGameAccelerator = null;
                BTTaskManager.CurrentGameDetail = null;
                BTTaskManager.CurrentGameId = 0;
            }
            var file = GameFolder("GameA") + "\\game-a.bin";
            // Each pass runs one timer tick and then checks for the file, giving at most about 100
            // ticks within WaitFor's 20 s.
            WaitFor(() =>
            {
                Tick("GameAcceleratorTimerTick");
                return File.Exists(file);
            });

            // The file lands in the game folder under its served name and must hash to the bytes
            // that were served.
            Assert.Equal(partMd5, MD5Helper.GetFileMd5Code(file));
            // The poster is saved as poster.jpg in the game folder, whatever name it had on the
            // server.
            Assert.True(Downloader.IsFileCompleted(GameFolder("GameA") + "\\poster.jpg", 50, posterMd5));
            Assert.False(Downloader.NotExist("GameA"));
        }

        [Fact]
        public void QueuedGameComesBackFromTheStoreDecrypted()
        {
            // Nothing is served at this address; the test checks only the stored record, not a
            // download.
            var url = Server.Url + "files/game-b.bin";
            var game = new GameAccelerator
            {
                GameId = 202, Name = "GameB", ChineseName = "游戏B", Star = "4", PosterUrl = Server.Url + "files/none.jpg",
                Patch = new Patch { Name = "1.0.0.0", GameName = "GameB", Md5 = "m", Url = Server.Url + "files/none.rar" },
                Accelerator = new List<GameInfoDetail> { new GameInfoDetail { GameId = 202, Sequence = 3, DownloadUrl = GameServer.GameServer.Encrypt(url, Key), R1 = GameServer.GameServer.Encrypt("share-b", Key) } }
            };
            Assert.True(Downloader.Download(game));
            WaitFor(() => Downloader.Accelerators.Contains(game));
            // Removed from the in-memory list so that only the store can bring the game back.
            Downloader.Accelerators.Remove(game);

            // What the next start does: rebuild the accelerators from the store.
            typeof(Downloader).GetMethod("AcceleratorInit", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

            // Single also fails if the store holds the game 202 more than once.
            var back = Downloader.Accelerators.Single(x => x.GameId == 202);
            // Path was never set on the input; the game folder it comes back with is derived by
            // the library from the name.
            Assert.Equal(("GameB", "游戏B", "4", GameFolder("GameB")), (back.Name, back.ChineseName, back.Star, back.Path));
            // The address and R1 come back decrypted, although they were given encrypted; Sequence
            // 3 is kept as is.
            Assert.Equal((url, "share-b", 3), (back.Accelerator[0].DownloadUrl, back.Accelerator[0].R1, back.Accelerator[0].Sequence));
            // The patch comes back with the game folder as its Path.
            Assert.Equal(("m", Server.Url + "files/none.rar", GameFolder("GameB")), (back.Patch.Md5, back.Patch.Url, back.Patch.Path));
        }

        [Fact]
        public void TorrentArrivesAndBecomesABTTask()
        {
            // The bencoded text describes a torrent of two files, of lengths 1 and 2, which the
            // FileCount check below expects.
            File.WriteAllText(Path.Combine(Files, "c.torrent"), "d4:infod5:filesld6:lengthi1e4:pathl1:aeed6:lengthi2e4:pathl1:beeee");
            var torrent = new Torrent { Id = "303", Name = "GameC", ChineseName = "游戏C", BtUrl = Server.Url + "files/c.torrent", PosterUrl = Serve("c-poster.jpg", 60000, out var posterMd5) };

            Assert.True(Downloader.Download(torrent));

            // Waits until the torrent store holds this torrent with an engine task handle and both
            // files counted.
            WaitFor(() => new TorrentDAL().SelectAllTorrents().Any(x => x.UniqueCode == torrent.UniqueCode && x.HTask != 0 && x.FileCount == 2));
            Assert.True(Downloader.IsFileCompleted(GameFolder("GameC") + "\\poster.jpg", 50, posterMd5));
            // The fetched torrent is kept unchanged as bt.torrent in the game folder.
            Assert.Equal(MD5Helper.GetFileMd5Code(Path.Combine(Files, "c.torrent")), MD5Helper.GetFileMd5Code(GameFolder("GameC") + "\\bt.torrent"));

            // A torrent file that is not on the server ends the wait for it.
            Assert.True(Downloader.Download(new Torrent { Id = "304", Name = "GameC2", ChineseName = "游戏C2", BtUrl = Server.Url + "files/none.torrent" }));
            // After the failed fetch, nothing may be left querying the engine in a loop.
            NoBusyPolling();
        }

        [Fact]
        public void ManualPatchArrivesIsKeptAndUnpacks()
        {
            var archive = Path.Combine(Files, "patch-d.zip");
            // NoCompression keeps the archive a little over 60000 bytes, above the 50 × 1024-byte
            // floor passed to IsFileCompleted below.
            using (var zip = ZipFile.Open(archive, ZipArchiveMode.Create))
            using (var entry = zip.CreateEntry("patch.bin", CompressionLevel.NoCompression).Open())
            {
                var bytes = new byte[60000];
                new Random(4).NextBytes(bytes);
                entry.Write(bytes, 0, bytes.Length);
            }
            // The MD5 of the whole archive is what the Patch carries and what the completed
            // download is checked against.
            var md5 = MD5Helper.GetFileMd5Code(archive);

            // The second argument marks the patch as a manual one; the returned Patch is later
            // checked for IsCompleted.
            var patch = Downloader.DownloadPatch(new Patch { Name = "1.0.0.0", GameName = "GameD", Md5 = md5, Url = Server.Url + "files/patch-d.zip" }, true);

            // The archive is saved under the name Downloader.PP2014 in the game folder.
            WaitFor(() => Downloader.IsFileCompleted(GameFolder("GameD") + "\\" + Downloader.PP2014, 50, md5));
            // A manual patch is also recorded in the XML list at ManualPatchPath.
            Assert.Contains(XMLHelper<List<Patch>>.LoadFromFile(Downloader.ManualPatchPath), x => x.Md5 == md5);
            // One tick of the manual patch timer starts unpacking; the waits below cover the rest.
            Tick("ManualPatchTimerTick");
            WaitFor(() => patch.IsCompleted);
            Assert.True(File.Exists(Path.Combine(GameFolder("GameD"), "patch.bin")));
            // A finished patch no longer stays in Downloader.Patchs.
            Assert.DoesNotContain(patch, Downloader.Patchs);
        }

        [Fact]
        public void ResumeRestartsASavedGame()
        {
            // Cleared so that only the three saved entries added below take part in the resume.
            Downloader.Bts.Clear();
            Downloader.Accelerators.Clear();
            // The list left by ManualPatchArrivesIsKeptAndUnpacks is removed, so the resume finds
            // no manual patches.
            if (File.Exists(Downloader.ManualPatchPath))
            {
                File.Delete(Downloader.ManualPatchPath);
            }
            // The address is plain here, unlike in GameFilesArriveThroughTheSupervisor.
            var detail = new GameInfoDetail { GameId = 404, Sequence = 1, DownloadUrl = Server.Url + "files/game-e.bin" };
            var game = new GameAccelerator { GameId = 404, Name = "GameE", PosterUrl = Serve("e-poster.jpg", 60000, out var posterMd5), Accelerator = new List<GameInfoDetail> { detail } };
            // Added straight to the list, as if the game had been loaded as saved.
            Downloader.Accelerators.Add(game);
            // Two parts of a set, the second marked for deletion, and a video saved without its Path; no torrent file is on the server.
            var none = Server.Url + "files/none.torrent";
            var part1 = new Torrent { Id = "405", Name = "GameH", UniqueCode = "h1", BtUrl = none };
            var part2 = new Torrent { Id = "405", Name = "GameH", UniqueCode = "h2", BtUrl = none, IndexOfSet = 1, NeedDeleted = true };
            var video = new Torrent { Id = "406", Name = "VideoI", UniqueCode = "i", BtUrl = none, BtName = "i.torrent", IsNotGame = true };
            Downloader.Bts.AddRange(new[] { part1, part2, video });

            Downloader.ResumeDownload();

            WaitFor(() => Downloader.IsFileCompleted(GameFolder("GameE") + "\\poster.jpg", 50, posterMd5));
            Assert.Contains(detail, Downloader.GameDetails);
            Assert.Contains(game, Downloader.Games);
            // The part marked NeedDeleted is dropped, and the other two keep their order.
            Assert.Equal(new[] { part1, video }, Downloader.Bts);
            // The missing Path of a non-game torrent is filled in under the Video folder, named
            // after the torrent's Name.
            Assert.Equal(BasicSettingHelper.BasicSettings.Drive + "\\ValvanixData\\Video\\VideoI", video.Path);
            NoBusyPolling();
        }

        [Fact]
        public void SpeedLimitSlowsADownload()
        {
            // 300 × 1024 = 307200 bytes; with the limit read as KB per second, 100 needs about 3
            // s, so the 2.5 s bound leaves some slack.
            var url = Serve("limited.bin", 300 * 1024, out var md5);
            var folder = Path.Combine(Root, "limited");
            // The limit is static and affects every later download until it is reset in finally.
            Downloader.SetLimitSpeed(100);
            try
            {
                Assert.Equal(100, Downloader.LimitSpeed);
                var watch = Stopwatch.StartNew();
                // A plain engine task that bypasses the game queues; the folder is joined with a
                // backslash to the file name, like the other paths here.
                var task = Downloader.WXL_CreateNormalTask(url, folder, "limited.bin");
                Downloader.WXL_TaskStart(task);
                WaitFor(() => File.Exists(folder + "\\limited.bin"));
                Assert.True(watch.Elapsed.TotalSeconds > 2.5);
                Assert.Equal(md5, MD5Helper.GetFileMd5Code(folder + "\\limited.bin"));
            }
            finally
            {
                // Reset even when an assertion fails, so later tests download without a limit.
                Downloader.SetLimitSpeed(0);
            }
        }

        [Fact]
        public void TooSmallFileIsDeleted()
        {
            var file = Path.Combine(Root, "small.bin");
            // 50 × 1024 − 1 = 51199 bytes, one byte under the floor.
            File.WriteAllBytes(file, new byte[50 * 1024 - 1]);

            // Without an MD5, a file under the floor counts as incomplete and is deleted, which
            // the next line checks.
            Assert.False(Downloader.IsFileCompleted(file));
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void StalledFileGetsANewSourceFromItsShare()
        {
            // The file is served at files/game-f.bin, while the detail points at files/gone/,
            // where nothing is served.
            Serve("game-f.bin", 200000, out var md5);
            // R1 is given in plain form here; the working source has to come from this share name
            // once the first address fails.
            var detail = new GameInfoDetail { GameId = 505, Sequence = 1, R1 = "share-f", DownloadUrl = Server.Url + "files/gone/game-f.bin" };
            var game = new GameAccelerator { GameId = 505, Name = "GameF", Path = GameFolder("GameF"), Accelerator = new List<GameInfoDetail> { detail } };
            Directory.CreateDirectory(game.Path);
            Downloader.Accelerators.Add(game);
            // The game is set as current, so the timer ticks below work on it.
            lock (BTTaskManager.SyncLock)
            {
                BTTaskManager.CurrentGameAccelerator = game;
                BTTaskManager.CurrentGameDetail = detail;
                BTTaskManager.CurrentGameId = 505;
            }

            WaitFor(() =>
            {
                Tick("GameAcceleratorTimerTick");
                return File.Exists(game.Path + "\\game-f.bin");
            });

            // A positive HTask shows that an engine task was created for the new source.
            Assert.True(detail.HTask > 0);
            Assert.Equal(md5, MD5Helper.GetFileMd5Code(game.Path + "\\game-f.bin"));
        }

        [Fact]
        public void FinishedGameIsUnpackedAndListed()
        {
            var folder = GameFolder("GameG");
            Directory.CreateDirectory(folder);
            // A zip archive is written under the name Game.7z; the unpacking step must still read
            // it.
            using (var zip = ZipFile.Open(folder + "\\Game.7z", ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("bin/game.exe").Open()))
            {
                writer.Write("game");
            }
            // Marked as already downloaded with no parts left, so the zip timer handles it
            // straight away.
            var game = new GameAccelerator { GameId = 606, Name = "GameG", ChineseName = "游戏G", Path = folder, IsDownloadCompleted = true, Accelerator = new List<GameInfoDetail>() };
            Downloader.Accelerators.Add(game);

            Tick("ZipTimerTick");

            // The game shows up in LocalGames only after unpacking and registration, which run
            // after the tick.
            WaitFor(() => LocalGameHelper.LocalGames.Any(x => x.ChineseName == "游戏G"));
            Assert.True(game.PrepareFinished);
            Assert.Equal("game", File.ReadAllText(Path.Combine(folder, "bin", "game.exe")));
            Assert.Contains(LocalGameHelper.LocalGames, x => x.ChineseName == "游戏G" && x.Path == folder && x.Id == "606");
            // The folder is also added to the XML list of local game folders at LGPath.
            Assert.Contains(folder, XMLHelper<List<string>>.LoadFromFile(LocalGameHelper.LGPath));
        }
    }
}
