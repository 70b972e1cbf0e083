/*
 * Tests here use the online game plug-in's services, which call a GameServer web API, and
 * MainHelper's online platform, which connects to an OnlineServer. The static constructor starts
 * both servers and publishes the OnlineServer's address in the GameServer's lookup data. It also
 * saves the plug-in config before MainHelper first reads it. Community is not readonly: one test
 * disposes it and starts a new server on the same port, kept in CommunityPort, so the published
 * address stays valid.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using OnlinePlatform;
using OnlinePlatform.Packets.ResponsePackets;
using Plugin_OnlineGame.Common;
using Plugin_OnlineGame.Service;
using SystemCommon;
using SystemCommon.SysModel;
using SystemCore;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// The online games plug-in (011) through its services and MainHelper against the GameServer stand-in (web API,
    /// whose address lookup names the OnlineServer stand-in) and the OnlineServer stand-in. MainHelper reads its
    /// config and the addresses once, so one pair of servers serves the class.
    /// </summary>
    public class OnlineGameTests
    {
        static readonly GameServer.GameServer Server;
        static OnlineServer.OnlineServer Community;
        static readonly int CommunityPort;

        static OnlineGameTests()
        {
            // .NET does not include code-page encodings without this provider; it is registered
            // before any packet text is encoded.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Server = new GameServer.GameServer(GameServer.GameServer.FreePort()).Start();
            // Port 0 lets the OS pick a free port, which is read back from Port.
            Community = new OnlineServer.OnlineServer(0).Start();
            CommunityPort = Community.Port;
            // The address the web API hands out for the community server, in host:port form.
            Server.OnlineGameData["servers"]["onlineServer"] = "127.0.0.1:" + CommunityPort;
            // The service address ends in "onlinegame/" and ServiceCmd is empty.
            XMLHelper<ModelSelfConfig>.SaveToFile(new ModelSelfConfig { ServiceURL = Server.Url + "onlinegame/", ServiceCmd = "" },
                Path.Combine(CommonBaseHelper.AppDirectory, MainHelper.ConfigFileFolder, MainHelper.SelfConfigFileName));
        }

        [Fact]
        public void GameListPagesAfterTheLastGameHeld()
        {
            // Category "22", cursor -1 for the first page, page size 10.
            var first = ServiceOnlineGameSearch.GetModelOnlineGame("22", -1, 10);
            Assert.Equal("", first.ErrorMsg);
            // 12 games in all, 10 on the first page.
            Assert.Equal((12, 10), (first.info.total, first.info.p.Count));

            // The cursor is the last game's cpid, so the next page holds the remaining two.
            var next = ServiceOnlineGameSearch.GetModelOnlineGame("22", Convert.ToInt32(first.info.p.Last().cpid), 10);
            Assert.Equal(new[] { "雷电", "魂斗罗" }, next.info.p.Select(x => x.cpmc));
        }

        [Fact]
        public void PlayersOfAListedGameAreCountedFromTheCommunityServer()
        {
            // Returns true once the platform has been switched on.
            Assert.True(MainHelper.SwitchOnOnlinePlatform(true));
            var auth = new TaskCompletionSource<AuthEndNotifyPacket>();
            MainHelper.OnlinePlatform.AuthEndNotifyCallBack = p => auth.TrySetResult(p);
            MainHelper.OnlinePlatform.LoginAsync("alice", MD5Helper.GetStringMd5Code("alice123"));
            Assert.True(auth.Task.Wait(5000));
            Assert.Equal(0, auth.Task.Result.ResultCode);

            // Bob is a second client, with its own connection to the community server.
            var bob = new NetHookClient("", "127.0.0.1:" + CommunityPort);
            var bobIn = new ManualResetEventSlim();
            // Bob enters room 1 as soon as his login is confirmed, and bobIn is set once he
            // reaches the game server.
            bob.AuthEndNotifyCallBack = p => bob.EnterRoomAsync(1);
            bob.LoginGameServerEndNotifyCallBack = bobIn.Set;
            bob.Start();
            bob.LoginAsync("bob", MD5Helper.GetStringMd5Code("bob123"));
            Assert.True(bobIn.Wait(5000));

            var web = ServiceOnlineGameSearch.GetModelOnlineGame("22", -1, 10).info.p.First();
            // The platform's GameId is the web cpid times ten, and the name must match as well.
            var game = MainHelper.OnlinePlatform.CacheCenter.GameInfoList.Single(x => x.GameName == web.cpmc && x.GameId == Convert.ToInt32(web.cpid) * 10);
            // Only Bob has entered a room, so the user count summed over the game's rooms reaches
            // exactly 1.
            OnlinePlatformTests.WaitFor(() => game.RoomInfoList.Sum(x => x.CurUserCount) == 1);
            bob.Stop();
        }

        [Fact]
        public void DownloadFindsDetailAcceleratorsAndSeed()
        {
            var detail = ServiceOnlineGameDetail.GetOnlineGameDetail(123);
            var accelerator = ServiceOnlineGameAccelerator.GetModelOnlineGameAccelerator(123);
            Assert.Equal(("", ""), (detail.ErrorMsg, accelerator.ErrorMsg));
            Assert.Equal(("kof97", "kof97.exe"), (detail.info.p[0].cpazml, detail.info.p[0].cpqdlj));
            // zzsy is checked as 1 and 2, in the order the server returns the parts.
            Assert.Equal(new[] { 1, 2 }, accelerator.info.p.Select(x => x.zzsy));
            // 013 decrypts the file addresses with the shared key.
            Assert.Equal(Server.Url + "onlinegame/files/kof97.7z.001", new DataEncryption().Decrypt(accelerator.info.p[0].zzdz, "HZLYP2014"));

            // The seed file is fetched through the address GetRealFilePath builds; .Result blocks.
            var seed = new HttpClient().GetStringAsync(MainHelper.GetRealFilePath(detail.info.p[0].cpzzdz)).Result;
            // The text is cleaned of "\r\n\0", and the torrent address is the part before the
            // first '@'.
            Assert.Equal(Server.Url + "onlinegame/files/kof97.torrent", seed.Replace("\r\n\0", "").Split('@')[0]);
        }

        [Fact]
        public void UnknownGameHasNoDetail()
        {
            // An unknown id gives the generic network failure message from both services.
            Assert.Equal("网络请求失败", ServiceOnlineGameDetail.GetOnlineGameDetail(999).ErrorMsg);
            Assert.Equal("网络请求失败", ServiceOnlineGameAccelerator.GetModelOnlineGameAccelerator(999).ErrorMsg);
        }

        [Fact]
        public void CommunityServerGoneReachesTheGameListAndBlocksReconnecting()
        {
            Assert.True(MainHelper.SwitchOnOnlinePlatform(true));
            var told = new TaskCompletionSource<(string, bool)>();
            // The callback receives the message and the reconnect flag; the test keeps the first
            // pair.
            MainHelper.GameListDisconnect = (msg, reconnect) => told.TrySetResult((msg, reconnect));
            try
            {
                // Stopping the server that MainHelper is connected to triggers the disconnect
                // callback.
                Community.Dispose();
                Assert.True(told.Task.Wait(5000));
                Assert.Equal(("网络原因连接中断", true), told.Task.Result);
                // After the loss, NeedReconnect is set, and switching the platform on is refused.
                Assert.True(MainHelper.NeedReconnect);
                Assert.False(MainHelper.SwitchOnOnlinePlatform(true));
            }
            finally
            {
                MainHelper.GameListDisconnect = null;
                // A new server starts on the same port, so the address in the web API data is
                // valid again for later tests.
                Community = new OnlineServer.OnlineServer(CommunityPort).Start();
            }
        }
    }
}
