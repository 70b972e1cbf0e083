/*
 * Runs the application store plug-in against a local GameServer that is started once for the
 * class. The static constructor writes the plug-in's config pointing at that server, deletes the
 * stored app records and resets the in-memory app state before any fact runs. The facts call the
 * service classes for categories, paged app lists, recommendations, details and videos, and check
 * the parsed models. Download drives the downloader's task API by polling until state 4 or about
 * ten seconds have passed. The package facts pass its file on to MD5 checking, archive typing,
 * extraction, and the AppDAL and AppUtils record and pending-change cycle.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Plugin_ApplicationPlatform;
using Plugin_ApplicationPlatform.Common;
using Plugin_ApplicationPlatform.Model;
using Plugin_ApplicationPlatform.Service;
using SystemCommon;
using SystemCommon.SysModel;
using SystemCore;
using SystemData.Model;
using SystemDownLoad;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// The application store (010) through its services, the download engine's stand-in, SevenZipUtils and the app
    /// store, against the GameServer stand-in. The plug-in reads its server address once from
    /// Data\Plugins\appPlatform\SelfConfig.xml, written here first.
    /// </summary>
    public class AppStoreTests
    {
        /// <summary>
        /// Shared by every fact. The facts read its Url and temporarily replace entries of its
        /// AppStoreData.
        /// </summary>
        static readonly GameServer.GameServer Server;

        static AppStoreTests()
        {
            // Downloader's lists go where DownloaderTests puts them, before anything here touches Downloader.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DownloaderTests).TypeHandle);
            // FreePort picks the port, so the class relies on no fixed port. Start returns the
            // running server, so Url is ready for the config written next.
            Server = new GameServer.GameServer(GameServer.GameServer.FreePort()).Start();
            // The config must be on disk before the plug-in first reads its settings through
            // MainHelper.
            XMLHelper<ModelSelfConfig>.SaveToFile(new ModelSelfConfig { ServiceURL = Server.Url, ServiceCmd = "appstore" },
                Path.Combine(CommonBaseHelper.AppDirectory, @"Data\Plugins", MainHelper.AppKey, MainHelper.SelfConfigFileName));
            // File.Delete does nothing when the file is missing. Together with ResetApp, this
            // gives each run an empty record list, so records left from an earlier run cannot
            // change the Tool and Gone facts.
            File.Delete(AppDAL.StorePath);
            AppUtils.ResetApp();
        }

        /// <summary>
        /// What WindowApplicationDownload does before unpacking: the package into Application\key\ through the engine.
        /// </summary>
        static string Download(ModelApplicationDetailItem item)
        {
            // The folder is named by the app's yymkjc, and the file name is that key plus the
            // package extension.
            var path = CommonBaseHelper.AppDirectory + "/Application/" + item.yymkjc + "/";
            var file = item.yymkjc + Constant.ApplicationPackageExt;
            Directory.CreateDirectory(path);
            // The engine is initialised once per process; IsXLInit equal to 1 marks it as already
            // done.
            if (Downloader.IsXLInit != 1)
                Downloader.WXL_Init();
            // yydz is server-relative. GetRealFilePath makes it a full URL, as in the categories
            // fact, where appstore/poster.png becomes Url + files/appstore/poster.png.
            var hTask = Downloader.WXL_CreateNormalTask(MainHelper.GetRealFilePath(item.yydz), path, file);
            Downloader.WXL_TaskStart(hTask);
            int state = 0, fail = 0, speed = 0;
            long total = 0, done = 0;
            float percent = 0;
            // Polls every 50 ms for at most 200 rounds, about 10 s, and stops early once the task
            // reports state 4. A task that is still running or has failed after that leaves
            // another state, and the assert below fails.
            for (var i = 0; i < 200 && state != 4; i++)
            {
                Thread.Sleep(50);
                Downloader.WXL_QueryTaskInfo(hTask, ref state, ref fail, ref total, ref done, ref percent, ref speed);
            }
            Assert.Equal(4, state);
            return path + file;
        }

        [Fact]
        public void CategoriesAndServerAddressesComeFromTheServer()
        {
            // The names are compared as an ordered sequence, so the server's order is part of the
            // expectation.
            Assert.Equal(new[] { "游戏", "工具", "主题", "教育" }, ServiceApplicationCategory.GetModelApplicationCategory().info.p.Select(c => c.yyflmc));
            Assert.Equal(Server.Url + "files/appstore/poster.png", MainHelper.GetRealFilePath("appstore/poster.png"));
        }

        [Fact]
        public void AnUnreachableServerIsAskedAgainNextTime()
        {
            // Nulls the static _modelApplicationCategory, so the next call has no earlier result
            // to hand back and must contact the server.
            typeof(ServiceApplicationCategory).GetField("_modelApplicationCategory", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // A port that was just found free has nothing listening on it. The good URL is
            // restored right after the call and before the asserts, so a failing assert cannot
            // leave other facts pointed at a dead address.
            MainHelper.ModelSelfConfig.ServiceURL = "http://127.0.0.1:" + GameServer.GameServer.FreePort() + "/";
            var failed = ServiceApplicationCategory.GetModelApplicationCategory();
            MainHelper.ModelSelfConfig.ServiceURL = Server.Url;
            Assert.NotEqual("", failed.ErrorMsg);
            Assert.Empty(failed.info.p);
            // A second call that succeeds with an empty ErrorMsg shows that the failed result was
            // not kept as the answer.
            Assert.Equal("", ServiceApplicationCategory.GetModelApplicationCategory().ErrorMsg);
        }

        [Fact]
        public void AppsPageOnFromTheLastShownAndEndWithAnEmptyPage()
        {
            // A page size of 2 and a cursor of -1 start the list. total counts all four apps,
            // while only the first two come back.
            var first = ServiceApplicationAll.GetModelApplicationAll(2, -1, 0);
            Assert.Equal(4, first.info.total);
            Assert.Equal(new[] { "101", "102" }, first.info.p.Select(a => a.yymkid));
            // A cursor of 101 with category 1 continues after app 101 within that category, which
            // leaves only 象棋.
            var games = ServiceApplicationAll.GetModelApplicationAll(2, 101, 1);
            Assert.Equal(new[] { "象棋" }, games.info.p.Select(a => a.yymkmc));
            // Starting after the last id, 104, gives an empty page with no error; that is how the
            // end of the list shows.
            var end = ServiceApplicationAll.GetModelApplicationAll(2, 104, 0);
            Assert.Equal("", end.ErrorMsg);
            Assert.Empty(end.info.p);
        }

        [Fact]
        public void RecommendedAppsComeAsListItems()
        {
            var recommended = ServiceApplicationAll.GetModelApplicationRecommend();
            Assert.Equal(new[] { "演示应用", "蓝色主题" }, recommended.info.p.Select(a => a.yymkmc));
            Assert.Equal("appstore/poster.png", recommended.info.p[0].cphbxdml);

            // No app recommended: the reply has no info, and the list is empty.
            var apps = Server.AppStoreData["apps"];
            // The original array is kept and restored in finally, so later facts still see the
            // recommended apps even if the assert throws.
            Server.AppStoreData["apps"] = new Newtonsoft.Json.Linq.JArray();
            try
            {
                Assert.Empty(ServiceApplicationAll.GetModelApplicationRecommend().info.p);
            }
            finally
            {
                Server.AppStoreData["apps"] = apps;
            }
        }

        [Fact]
        public void DetailAndVideosOfAnApp()
        {
            var detail = ServiceApplicationDetail.GetModelApplicationDetail("101").info.p[0];
            Assert.Equal("DemoApk", detail.yymkjc);
            Assert.Equal("演示工作室", detail.yykfzjs);
            Assert.Equal(new[] { 2, 1 }, ServiceApplicationVideo.GetModelApplicationVideo("101").info.p.Select(v => v.spid));
            Assert.Equal("404", ServiceApplicationVideo.GetModelApplicationVideo("103").rtn);
        }

        [Fact]
        public void APluginIsDownloadedVerifiedUnpackedRecordedAndUpdated()
        {
            var item = ServiceApplicationDetail.GetModelApplicationDetail("103").info.p[0];
            var archive = Download(item);
            // The archive's MD5 must match the yymd5 from the detail, so the download arrived
            // whole.
            Assert.Equal(item.yymd5, MD5Helper.GetFileMd5Code(archive));
            var sevenZip = new SevenZipUtils();
            // For a plug-in package the out file name is empty. In the APK fact it carries the
            // path of the APK inside the package.
            Assert.Equal(PackageType.Plugin, sevenZip.CheckArchiveType(archive, Path.GetDirectoryName(archive), out var fileName));
            Assert.Equal("", fileName);
            Assert.True(sevenZip.ExtractFiles(archive, Path.GetDirectoryName(archive)));
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(archive), "Plugin_Tool.dll")));
            // A retry after a failure asks the backup file server for the same file.
            StringHelper.BackUpFileServerLink = Server.Url + "files/";
            Assert.Equal(MainHelper.GetRealFilePath(item.yydz), StringHelper.GetBackLink(MainHelper.GetRealFilePath(item.yydz)));

            // The update is recorded, and unpacked at the next start.
            new AppDAL().InsertOrUpdate(new AppInfo { AppId = item.yymkid, AppKey = item.yymkjc, Name = item.yymkmc, Version = "1.0" });
            // The second save with the same AppId replaces the first record instead of adding one,
            // as the Single lookup below requires.
            new AppDAL().InsertOrUpdate(new AppInfo { AppId = item.yymkid, AppKey = item.yymkjc, Name = item.yymkmc, Version = "1.1", NeedUpdate = true });
            AppUtils.ResetApp();
            var dll = Path.Combine(Path.GetDirectoryName(archive), "Plugin_Tool.dll");
            // The DLL is deleted so that its return proves ApplyPendingChanges unpacked the
            // archive again.
            File.Delete(dll);
            AppUtils.ApplyPendingChanges();
            var app = AppUtils.AppList.Single(a => a.AppKey == "Tool");
            // After the changes are applied, the version stays 1.1 and NeedUpdate is cleared.
            Assert.Equal(("1.1", false), (app.Version, app.NeedUpdate));
            Assert.True(File.Exists(dll));

            // Deleted: at the next start its files and record go, so it can be installed again.
            app.ToBeDelete = true;
            // Saving the ToBeDelete flag leaves the removal to ApplyPendingChanges, which must
            // remove both the files and the record.
            new AppDAL().InsertOrUpdate(app);
            AppUtils.ApplyPendingChanges();
            AppUtils.ResetApp();
            Assert.DoesNotContain(AppUtils.AppList, a => a.AppKey == "Tool");
            Assert.False(File.Exists(dll));
        }

        [Fact]
        public void AnApkPackageIsRecognisedAndItsApkRead()
        {
            var archive = Download(ServiceApplicationDetail.GetModelApplicationDetail("101").info.p[0]);
            var sevenZip = new SevenZipUtils();
            Assert.Equal(PackageType.Apk, sevenZip.CheckArchiveType(archive, Path.GetDirectoryName(archive), out var apk));
            // The APK path reported by CheckArchiveType is only read after ExtractFiles, so the
            // calls keep this order.
            Assert.True(sevenZip.ExtractFiles(archive, Path.GetDirectoryName(archive)));
            Assert.Equal("com.example.demo", AndroidCommon.DuOS.DuOSApi.GetApkInfo(apk).PackageName);
            // DuOS is not installed in this environment, so HasInstallDuOS must be false.
            Assert.False(AndroidCommon.DuOS.DuOSApi.HasInstallDuOS());
        }

        [Fact]
        public void AMismatchedPackageIsNotTakenAsDownloaded()
        {
            var item = ServiceApplicationDetail.GetModelApplicationDetail("102").info.p[0];
            var archive = Download(item);
            // With a size of 0 and a digest that is not the file's MD5, IsFileCompleted must
            // refuse the file.
            Assert.False(Downloader.IsFileCompleted(archive, 0, "0123456789abcdef0123456789abcdef"));
        }

        [Fact]
        public void DeletingAnApkRemovesItsFolderAndRecord()
        {
            var app = new AppInfo { AppId = "9", AppKey = "Gone", Name = "Gone", Apk = "x.dsy" };
            Directory.CreateDirectory(Path.Combine(CommonBaseHelper.AppDirectory, "Application", "Gone"));
            new AppDAL().InsertOrUpdate(app);
            // DeleteApk removes the app's folder and reports true; the record is removed
            // separately through AppDAL.Delete.
            Assert.True(AppUtils.DeleteApk(app));
            new AppDAL().Delete(app);
            Assert.False(Directory.Exists(Path.Combine(CommonBaseHelper.AppDirectory, "Application", "Gone")));
            Assert.DoesNotContain(new AppDAL().SelectAll(), a => a.AppKey == "Gone");
        }

        [Fact]
        public void NothingOutsideTheApplicationFolderIsDeleted()
        {
            var outside = Directory.CreateDirectory(Path.Combine(CommonBaseHelper.AppDirectory, "Kept"));
            // Application/../Kept resolves to the sibling Kept folder, and an empty key points at
            // Application itself. Both must be refused with false, and the folder stays in place.
            Assert.False(AppUtils.DeleteApk(new AppInfo { AppKey = "../Kept", Apk = "x.dsy" }));
            Assert.False(AppUtils.DeleteApk(new AppInfo { AppKey = "", Apk = "x.dsy" }));
            Assert.True(Directory.Exists(outside.FullName));
        }

        [Fact]
        public void APluginIsFoundByItsKeyAsTheShellFindsIt()
        {
            // Finds the module in the plug-in assembly by its key; an unknown key gives null.
            var module = SystemCoreHelper.GetPluginModuleByPluginKey(typeof(MainHelper).Assembly, "Plugin_ApplicationPlatform", false);
            Assert.IsType<PluginManager>(module.CurrentPluginManager);
            Assert.Null(SystemCoreHelper.GetPluginModuleByPluginKey(typeof(MainHelper).Assembly, "Plugin_None", false));
        }
    }
}
