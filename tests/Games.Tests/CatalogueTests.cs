/*
 * Runs the game catalogue plug-in against its own local GameServer. The static constructor writes
 * the server's address into the plug-in's config before any service call. The facts call the
 * service classes for home rows, the full list, topics, paged and filtered queries, details,
 * videos and accelerator lists, and check the parsed fields against the server's data. The queuing
 * fact turns those models into Torrent, GameAccelerator and Patch tasks and hands them to
 * Downloader. It removes the patch it adds to Downloader.Patchs so that the list is clean for the
 * rest of the shared collection.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Plugin_DrabeTor.Common;
using Plugin_DrabeTor.Service;
using SystemCommon;
using SystemCommon.SysModel;
using SystemCore;
using SystemData.Model;
using SystemDownLoad;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// The game catalogue plug-in (005) through its services, models and CacheCenter against the GameServer
    /// stand-in. The plug-in reads its server address once from cd_config\28052\SelfConfig.xml under the program
    /// folder, so one server serves the whole class. Its downloads go to 013's Downloader, whose state is static:
    /// this class runs in the downloader's collection, on the downloader tests' folders.
    /// </summary>
    [Collection("LocalGameHelper")]
    public class CatalogueTests
    {
        static readonly GameServer.GameServer Server;

        static CatalogueTests()
        {
            // Running DownloaderTests' static constructor first sets Downloader's folders before
            // this class touches it. RunClassConstructor runs it at most once, so the order
            // relative to other classes does not matter.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DownloaderTests).TypeHandle);
            Server = new GameServer.GameServer(GameServer.GameServer.FreePort()).Start();
            // The config goes under cd_config in a folder named by MainHelper.AppKey and must
            // exist before the plug-in first reads it.
            XMLHelper<ModelSelfConfig>.SaveToFile(new ModelSelfConfig { ServiceURL = Server.Url, ServiceCmd = "catalogue" },
                Path.Combine(CommonBaseHelper.AppDirectory, "cd_config", MainHelper.AppKey, MainHelper.SelfConfigFileName));
        }

        [Fact]
        public void HomeRowsRecommendedAndAllGames()
        {
            var recommended = ServiceGameTuiJian.GetModelGameTuiJian();
            Assert.Equal("", recommended.ErrorMsg);
            // The rows are sorted by cwid as numbers, so the expected order does not depend on the
            // server's order. 1000001 is a topic row, named below and listed by the topic fact.
            Assert.Equal(new[] { "1000001", "103", "106", "111" }, recommended.info.p.OrderBy(x => int.Parse(x.cwid)).Select(x => x.cpid));
            Assert.Equal("射击专题", recommended.info.p.Single(x => x.cpid == "1000001").cpmc);

            var all = ServiceGameSearch.GetAllModelGame();
            Assert.Equal(12, all.info.p.Count);
            // hbdz is server-relative. GetRealFilePath turns catalogue/blank.png into Url +
            // files/catalogue/blank.png.
            Assert.Equal(Server.Url + "files/catalogue/blank.png", MainHelper.GetRealFilePath(all.info.p[0].hbdz));
        }

        [Fact]
        public void TopicListsItsGames()
        {
            var topic = ServiceGameRecommendCategory.GetCategoryGame("1000001");
            Assert.Equal(new[] { "104", "107", "109", "112" }, topic.info.p.Select(x => x.cpid));
        }

        [Fact]
        public void NameSearchMatchesShortNameInAnyCase()
        {
            // The full list is stored in CacheCenter, so the search below runs on that cached
            // copy.
            CacheCenter.AllGameList = ServiceGameSearch.GetAllModelGame();
            // The search dialog's test.
            var found = CacheCenter.AllGameList.info.p.Where(g => g.cpjc.ToLower().Contains("tk")).Select(g => g.cpmc);
            // Only the stored short name is lowered, so the query itself must be lower case, as tk
            // is here.
            Assert.Equal(new[] { "太空射手", "坦克大战" }, found);
        }

        [Fact]
        public void QueryPagesByCursorWithCategoryAndTagFilters()
        {
            // Categories 1 and 2, no tag, cursor -1 and page size 4. Six games match and come back
            // by descending id, so the first page runs from 112 to 107.
            var first = ServiceGameSearch.GetModelGame("1,2,", "", -1, 4);
            Assert.Equal(6, first.info.total);
            Assert.Equal(new[] { "112", "111", "109", "107" }, first.info.p.Select(x => x.cpid));
            // The next cursor is the last id shown, 107, and the trailing comma is dropped here,
            // so both forms of the category list must work. The remaining two games are 105 and
            // 104.
            var next = ServiceGameSearch.GetModelGame("1,2", "", int.Parse(first.info.p.Last().cpid), 4);
            Assert.Equal(new[] { "105", "104" }, next.info.p.Select(x => x.cpid));

            var tagged = ServiceGameSearch.GetModelGame("1", "5");
            Assert.Equal(new[] { "111" }, tagged.info.p.Select(x => x.cpid));
            var none = ServiceGameSearch.GetModelGame("3", "5");
            // A filter with no match gives an empty list and an empty ErrorMsg, not an error.
            Assert.Equal(("", 0), (none.ErrorMsg, none.info.p.Count));
        }

        [Fact]
        public void DetailWithVideosAndAcceleratorAddresses()
        {
            var detail = ServiceGameDetail.GetModelGameDetail(110).info.p[0];
            // Several categories come joined with |. cpzzdz stays relative until it is passed
            // through GetRealFilePath.
            Assert.Equal(("极限滑雪", "赛车|体育", "手柄", "catalogue/torrents/110.bt"), (detail.cpmc, detail.cpflms, detail.cpbqms, detail.cpzzdz));
            Assert.Equal(new[] { 1, 2 }, ServiceGameVideo.GetModelGameVideo(101).info.p.Select(x => x.spid).OrderBy(x => x));

            var accelerators = ServiceGameAccelerator.GetModelGameAccelerator(110).info.p;
            // Accelerator addresses arrive encrypted. Decrypting the second entry gives a full URL
            // under Url + files/, not a relative path.
            Assert.Equal(Server.Url + "files/catalogue/games/110.z01", new DataEncryption().Decrypt(accelerators[1].zzdz, "HZLYP2014"));
        }

        [Fact]
        public void PlainAcceleratedAndPatchDownloadsAreQueued()
        {
            // As the detail page builds them from the game's detail and accelerator list.
            var detail = ServiceGameDetail.GetModelGameDetail(108).info.p[0];
            var task = new Torrent { Name = detail.cpazml, ChineseName = detail.cpmc, Id = detail.cpid.ToString(), BtUrl = MainHelper.GetRealFilePath(detail.cpzzdz), PosterUrl = MainHelper.GetRealFilePath(detail.cphbxdml) };
            Assert.True(Downloader.Download(task));
            // The same Torrent queued a second time is refused.
            Assert.False(Downloader.Download(task));

            var game = ServiceGameDetail.GetModelGameDetail(112).info.p[0];
            var ga = new GameAccelerator { Name = game.cpazml, ChineseName = game.cpmc, GameId = game.cpid, PosterUrl = MainHelper.GetRealFilePath(game.cphbxdml), Accelerator = new List<GameInfoDetail>() };
            foreach (var item in ServiceGameAccelerator.GetModelGameAccelerator(game.cpid).info.p)
            {
                // Each accelerator row is copied field by field. zzdz goes into DownloadUrl still
                // encrypted.
                ga.Accelerator.Add(new GameInfoDetail { GameId = item.cpid, DownloadUrl = item.zzdz, R1 = item.fxdz, Sequence = item.zzsy });
            }
            Assert.True(Downloader.Download(ga));
            // NotExist returning false for Game112 shows the accelerated task is registered under
            // Game plus the game id.
            Assert.False(Downloader.NotExist("Game112"));

            var patched = ServiceGameDetail.GetModelGameDetail(105).info.p[0];
            var patch = Downloader.DownloadPatch(new Patch { Name = "1.0.0.0", GameName = patched.cpazml, Md5 = patched.bdmd5, Size = patched.bdcc, Url = MainHelper.GetRealFilePath(patched.bdscsjc) }, true);
            // A non-zero HTask means the engine created a task for the patch built from bdmd5,
            // bdcc and bdscsjc.
            Assert.NotEqual(0, patch.HTask);
            // A user-started patch is watched and resumed with the manual ones.
            Assert.Contains(patch, Downloader.Patchs);
            // Removing the patch keeps Downloader's static list from carrying it into other facts
            // of the shared collection.
            Downloader.Patchs.Remove(patch);
        }

        [Fact]
        public void ServerErrorCodesBecomeErrorMessages()
        {
            // The detail reply for game 999 cannot be parsed, which gives the JSON conversion
            // message. The video and accelerator calls for it report a failed request instead.
            Assert.Equal("Json转换错误，请检查Json格式", ServiceGameDetail.GetModelGameDetail(999).ErrorMsg);
            var video = ServiceGameVideo.GetModelGameVideo(999);
            Assert.Equal((ServiceGameVideo.RtnFail, "服务请求失败"), (video.rtn, video.ErrorMsg));
            Assert.Equal("服务请求失败", ServiceGameAccelerator.GetModelGameAccelerator(999).ErrorMsg);
            // A game without videos gives an empty list, not null.
            Assert.Empty(ServiceGameVideo.GetModelGameVideo(104).info.p);
        }
    }
}
