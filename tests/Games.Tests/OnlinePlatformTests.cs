/*
 * Tests here check the online platform client's packet format and its behaviour against a local
 * OnlineServer. Wire runs a request packet through its build steps, so a test can read the header,
 * decrypt the body and check both CRC32 sums. The other tests each start a new server on a free
 * port. They log clients in with Login, move them into rooms with Enter, and poll cached room
 * state with WaitFor, which OnlineGameTests reuses. Client calls are asynchronous, so assertions
 * wait for callbacks or poll instead of reading state straight away.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using OnlinePlatform;
using OnlinePlatform.Models;
using OnlinePlatform.Packets;
using OnlinePlatform.Packets.RequestPackets;
using OnlinePlatform.Packets.ResponsePackets;
using OnlinePlatform.Utils;
using OnlineServer;
using Xunit;

namespace Games.Tests
{
    public class OnlinePlatformTests
    {
        /// <summary>
        /// The header's size splits the wire bytes: the header comes first and the encrypted body
        /// follows.
        /// </summary>
        static readonly int HeaderSize = PacketHelper.GetStructSize(typeof(TcpPacketHeader));

        static OnlinePlatformTests()
        {
            // Code pages are registered because names and messages contain Chinese text.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>Runs a request packet's build steps and returns the bytes that go on the wire.</summary>
        static byte[] Wire(BaseRequestPacket packet)
        {
            // The steps run in this order, as before sending; GetData then holds the header
            // followed by the body, which the reads below rely on.
            packet.DoPack();
            packet.DoAfterPack();
            packet.DoEncrypt();
            return packet.GetData().ToArray();
        }

        [Fact]
        public void ChatRequestIsReadBackByChatNotify()
        {
            // Each FontStyle field gets its own value, so a field that was swapped or dropped
            // would show up in the comparison.
            var sent = new ChatMsgInfo
            {
                FromID = 7, ToID = 0, FromName = "玩家一", ToName = "", Msg = "你好, GG!", IsPrivate = true,
                FontStyle = new ChatFontStyle { Name = "宋体", Color = 0xFF00, Size = 12, Bold = 1, Italic = 0, Underline = 1, Strikeout = 0 }
            };
            var packet = new SendChatMsgPacket();
            packet.InitData(sent);
            var wire = Wire(packet);

            // The header is read from the first bytes of the wire data.
            var header = (TcpPacketHeader)PacketHelper.BytesToStruct(wire, typeof(TcpPacketHeader));
            // A chat send carries the chat-notify action code, so the body it carries can be
            // parsed by ChatNotifyPacket below.
            Assert.Equal((int)ActionFlag.AcLgChatNotify, header.ActionCode);
            // DataSize counts only the bytes after the header.
            Assert.Equal(wire.Length - HeaderSize, header.DataSize);
            var body = PacketHelper.Decrypt(wire.ReadData(HeaderSize, header.DataSize));
            // DataSum is the CRC32 of the decrypted body, not of the bytes on the wire.
            Assert.Equal(header.CheckSumObj.DataSum, CRC32.GetCRC32(body));

            var notify = new ChatNotifyPacket();
            // The body is parsed as the receiving side would parse it.
            notify.DoUnpack(body);
            var got = notify.ChatMsgInfoObj;
            Assert.Equal((sent.FromID, sent.ToID, sent.FromName, sent.ToName, sent.Msg, sent.IsPrivate),
                (got.FromID, got.ToID, got.FromName, got.ToName, got.Msg, got.IsPrivate));
            Assert.Equal((sent.FontStyle.Name, sent.FontStyle.Color, sent.FontStyle.Size, sent.FontStyle.Bold, sent.FontStyle.Italic, sent.FontStyle.Underline, sent.FontStyle.Strikeout),
                (got.FontStyle.Name, got.FontStyle.Color, got.FontStyle.Size, got.FontStyle.Bold, got.FontStyle.Italic, got.FontStyle.Underline, got.FontStyle.Strikeout));
        }

        [Theory]
        [InlineData(new byte[] { 1, 2, 3, 4 })]
        [InlineData(new byte[] { 200, 17, 90, 3, 255 })]
        public void CipherRoundTripsOddAndEvenLengths(byte[] plain)
        {
            // Encrypt changes the array in place, so a copy keeps plain for the comparisons.
            var data = (byte[])plain.Clone();
            PacketHelper.Encrypt(data);
            // The encrypted bytes must differ from the input.
            Assert.NotEqual(plain, data);
            // Decrypt returns the bytes, and they must equal the original.
            Assert.Equal(plain, PacketHelper.Decrypt(data));
        }

        [Fact]
        public void HeaderSumNoLongerFitsChangedHeader()
        {
            var packet = new EnterRoomPacket();
            packet.InitData(42);
            var wire = Wire(packet);
            var header = (TcpPacketHeader)PacketHelper.BytesToStruct(wire, typeof(TcpPacketHeader));
            // HeaderSum covers the first HeaderSize − sizeof(CheckSum) bytes of the header, as the
            // assertion below checks.
            int covered = HeaderSize - PacketHelper.GetStructSize(typeof(CheckSum));
            Assert.Equal(header.CheckSumObj.HeaderSum, CRC32.GetCRC32(wire.ReadData(0, covered)));

            // Changing one byte inside the covered range changes the CRC, so a receiver comparing
            // the sums would see an altered header.
            wire[8]++; // DataSize
            Assert.NotEqual(header.CheckSumObj.HeaderSum, CRC32.GetCRC32(wire.ReadData(0, covered)));
        }

        /// <summary>Starts a client against the server and logs in; returns it with the login result.</summary>
        static (NetHookClient Client, AuthEndNotifyPacket Auth) Login(OnlineServer.OnlineServer server, string user, string password)
        {
            // The first argument is the app's base folder; OnlineGameTests passes "" instead.
            var client = new NetHookClient(AppContext.BaseDirectory, "127.0.0.1:" + server.Port);
            var auth = new TaskCompletionSource<AuthEndNotifyPacket>();
            // TrySetResult keeps a repeated notification from throwing; only the first result
            // counts.
            client.AuthEndNotifyCallBack = p => auth.TrySetResult(p);
            client.Start();
            client.LoginAsync(user, SystemCommon.MD5Helper.GetStringMd5Code(password));
            // Waits at most 5 s for the login answer before failing.
            Assert.True(auth.Task.Wait(5000));
            return (client, auth.Task.Result);
        }

        /// <summary>Enters the room and waits for the entered notice and the user list.</summary>
        static void Enter(NetHookClient client, int roomId)
        {
            // Two events must arrive: the game server login end and the room entry end.
            var entered = new CountdownEvent(2);
            client.LoginGameServerEndNotifyCallBack = () => entered.Signal();
            // The guard stops a third signal; CountdownEvent.Signal throws once the count has
            // reached zero.
            client.EnterRoomEndNotifyCallBack = () => { if (!entered.IsSet) entered.Signal(); };
            client.EnterRoomAsync(roomId);
            Assert.True(entered.Wait(5000));
        }

        internal static void WaitFor(Func<bool> condition)
        {
            // Polls up to 100 times, 50 ms apart (about 5 s), then asserts the condition one last
            // time.
            for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(50);
            Assert.True(condition());
        }

        /// <summary>
        /// The names are sorted, so comparisons ignore the order the server sends them in.
        /// </summary>
        static string[] UserNames(NetHookClient client) =>
            client.CacheCenter.CurRoomInfoUserList.Select(x => x.BaseInfo.UserName).OrderBy(x => x).ToArray();

        [Fact]
        public void LoginFillsGameAndRoomLists()
        {
            // The using disposes the server at the end of the test, and each test gets its own
            // server.
            using var server = new OnlineServer.OnlineServer(0).Start();
            var (client, auth) = Login(server, "alice", "alice123");

            Assert.Equal((0, "", "alice"), (auth.ResultCode, auth.ResultMsg, auth.SelfInfo.BaseInfo.UserName));
            var game = Assert.Single(client.CacheCenter.GameInfoList);
            // The server offers one game, with its name and launch parameter.
            Assert.Equal(("拳皇97", "-net"), (game.GameName, game.GameParam));
            Assert.Equal(new[] { 1, 2 }, game.RoomInfoList.Select(x => x.RoomId));
        }

        [Fact]
        public void LoginWithWrongPasswordIsRefused()
        {
            using var server = new OnlineServer.OnlineServer(0).Start();
            var (client, auth) = Login(server, "alice", "wrong");

            // A wrong password gives a nonzero code and a message, and no game list.
            Assert.NotEqual(0, auth.ResultCode);
            Assert.False(string.IsNullOrEmpty(auth.ResultMsg));
            Assert.Empty(client.CacheCenter.GameInfoList);
            // Sending chat without a room or login returns false.
            Assert.False(client.SendChatMsgAsync("hi", false));
        }

        [Fact]
        public void EnterRoomGivesRoomAndUserList()
        {
            using var server = new OnlineServer.OnlineServer(0).Start();
            var alice = Login(server, "alice", "alice123").Client;
            var bob = Login(server, "bob", "bob123").Client;
            Enter(alice, 1);
            Enter(bob, 1);

            Assert.Equal(("拳皇97", "自由房"), (bob.CacheCenter.CurGameInfo.GameName, bob.CacheCenter.CurRoomInfo.RoomName));
            Assert.Equal(new[] { "alice", "bob" }, UserNames(bob));
            // Alice learns of Bob's arrival through a later notification, so her view is polled,
            // not read once.
            WaitFor(() => UserNames(alice).Length == 2 && alice.CacheCenter.CurRoomInfo.CurUserCount == 2);
        }

        [Fact]
        public void ChatFromOneClientReachesTheOther()
        {
            using var server = new OnlineServer.OnlineServer(0).Start();
            var alice = Login(server, "alice", "alice123").Client;
            var bob = Login(server, "bob", "bob123").Client;
            Enter(alice, 1);
            Enter(bob, 1);
            var heard = new TaskCompletionSource<ChatMsgInfo>();
            alice.ChatNotifyCallBack = p => heard.TrySetResult(p.ChatMsgInfoObj);

            Assert.True(bob.SendChatMsgAsync("你好", false));
            Assert.True(heard.Task.Wait(5000));
            Assert.Equal(("bob", "你好"), (heard.Task.Result.FromName, heard.Task.Result.Msg));
        }

        [Fact]
        public void LeavingRoomClearsItAndOthersSeeIt()
        {
            using var server = new OnlineServer.OnlineServer(0).Start();
            var alice = Login(server, "alice", "alice123").Client;
            var bob = Login(server, "bob", "bob123").Client;
            Enter(alice, 1);
            Enter(bob, 1);

            bob.ExitRoomAsync();
            // CurRoomInfo is already null when ExitRoomAsync returns, while Alice sees the change
            // only later.
            Assert.Null(bob.CacheCenter.CurRoomInfo);
            WaitFor(() => UserNames(alice).SequenceEqual(new[] { "alice" }));
        }

        [Fact]
        public void ServerGoneIsNoticed()
        {
            // There is no using here, because the test disposes the server itself.
            var server = new OnlineServer.OnlineServer(0).Start();
            var alice = Login(server, "alice", "alice123").Client;
            var lost = new ManualResetEventSlim();
            alice.DisconnectsServerNotifyCallBack = lost.Set;

            server.Dispose();
            Assert.True(lost.Wait(5000));
            // The client marks itself stopped after the disconnect notice.
            Assert.False(alice.IsStart);

            var late = new NetHookClient("", "127.0.0.1:" + server.Port);
            late.Start();
            // A new client cannot start while nothing listens on the old port.
            Assert.False(late.IsStart);
        }

        [Fact]
        public void SecondLoginKicksTheFirst()
        {
            using var server = new OnlineServer.OnlineServer(0).Start();
            var first = Login(server, "alice", "alice123").Client;
            var kicked = new ManualResetEventSlim();
            first.KickUserNotifyCallBack = kicked.Set;

            // Logging in with the same account again kicks the first session.
            Login(server, "alice", "alice123");
            Assert.True(kicked.Wait(5000));
        }

        [Fact]
        public void FullRoomIsRefused()
        {
            using var server = new OnlineServer.OnlineServer(0).Start();
            var alice = Login(server, "alice", "alice123").Client;
            var bob = Login(server, "bob", "bob123").Client;
            Enter(alice, 2);
            var single = bob.CacheCenter.GameInfoList[0].RoomInfoList.Single(x => x.RoomId == 2);
            // Room 2 is full once Alice alone is in it, as the single-player count below shows.
            WaitFor(() => single.CurUserCount == single.MaxNormalPlayer);

            // Bob's request for the full room is refused, and he then enters room 1 normally.
            bob.EnterRoomAsync(2);
            Enter(bob, 1);
            Assert.Equal(1, bob.CacheCenter.CurRoomInfo.RoomId);
            // Room 2 still holds only Alice after Bob's refused attempt.
            Assert.Equal(1, single.CurUserCount);
        }
    }
}
