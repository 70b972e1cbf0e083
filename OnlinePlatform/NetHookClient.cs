/*
 * The client of the community server. Start connects over TCP to "host:port", a receive thread
 * reads each packet (plain header, then DataSize ciphered bytes), deciphers the body and hands it on
 * by action code; a timer sends a keep-alive. Login fills CacheCenter from the game and room list
 * notices the server sends before its AuthEndNotify. Entering a room waits for the ack whose
 * sequence number is that of the request, then asks for the room's user list. Every callback runs
 * on the receive thread.
 * Bodies that no parser in Packets reads: the user list reply (RequestUserList code) is an int count
 * and that many BattleUserInfo; user enter and leave notices are one BattleUserInfo; the room user
 * number notice is int RoomId, int CurUserCount; the kick notice is empty. There is no leave packet:
 * leaving enters room 0.
 */
using OnlinePlatform.Models;
using OnlinePlatform.Packets;
using OnlinePlatform.Packets.RequestPackets;
using OnlinePlatform.Packets.ResponsePackets;
using OnlinePlatform.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;

namespace OnlinePlatform
{
    public class NetHookClient
    {
        /// <summary>
        /// 服务器地址不带端口时的端口
        /// </summary>
        public const int DefaultPort = 9000;

        /// <summary>
        /// 心跳间隔(毫秒)
        /// </summary>
        private const int KeepAliveInterval = 10000;

        private const int ClientVer = 1, MajorVer = 1, MinorVer = 0;

        private readonly string _appDirectory;
        private readonly string _host;
        private readonly int _port;
        /// <summary>
        /// Guards IsStart and the stream. The caller's thread, the keep-alive timer and the receive
        /// thread all send, and Close takes the same lock, so a write never overlaps another write
        /// or a close.
        /// </summary>
        private readonly object _sendLock = new object();
        private TcpClient _client;
        private NetworkStream _stream;
        private Timer _keepAliveTimer;
        /// <summary>
        /// Set by Stop before it closes, so the end of the receive loop raises no disconnect
        /// callback.
        /// </summary>
        private bool _stopping;
        /// <summary>
        /// Set by the kick notice; when the server then ends the connection, the receive loop
        /// reports KickUserNotifyCallBack in place of a disconnect.
        /// </summary>
        private bool _kicked;
        /// <summary>
        /// Sequence number of the latest enter request. An enter ack with any other number is
        /// ignored, and ExitRoomAsync sets 0 so that acks to earlier requests no longer match.
        /// </summary>
        private int _enterRoomSeq;
        /// <summary>
        /// Set only by a successful login; until then chat and fight state send nothing and
        /// ValidateGameUser is false.
        /// </summary>
        private BattleUserInfo _selfInfo;

        public NetHookClient(string appDirectory, string onlineServer)
        {
            _appDirectory = appDirectory;
            // A null server gives an empty host. "h" gives port 9000 and "h:7000" port 7000; text
            // after a second colon is ignored, and a port that is not a number makes int.Parse
            // throw here.
            var parts = (onlineServer ?? "").Split(':');
            _host = parts[0];
            _port = parts.Length > 1 ? int.Parse(parts[1]) : DefaultPort;
            CacheCenter = new CacheCenter();
        }

        /// <summary>
        /// 是否已连接
        /// </summary>
        public bool IsStart { get; private set; }

        public CacheCenter CacheCenter { get; private set; }

        public Action DisconnectsServerNotifyCallBack;
        public Action KickUserNotifyCallBack;
        public Action<AuthEndNotifyPacket> AuthEndNotifyCallBack;
        /// <summary>
        /// 进入房间后用户列表已更新
        /// </summary>
        public Action EnterRoomEndNotifyCallBack;
        /// <summary>
        /// 已进入房间, CurGameInfo和CurRoomInfo已设置
        /// </summary>
        public Action LoginGameServerEndNotifyCallBack;
        public Action<ChatNotifyPacket> ChatNotifyCallBack;
        /// <summary>
        /// 房间内用户状态变化(1..4, 用户名), 来自状态消息Robot1/Robot3/Robot4/Robot5
        /// </summary>
        public Action<int, string> RobotChangeNotifyCallBack;

        /// <summary>
        /// A status message's index plus one is its state number, so "Robot1" gives 1 and "Robot5"
        /// gives 4.
        /// </summary>
        private static readonly string[] RobotMsgs = { "Robot1", "Robot3", "Robot4", "Robot5" };

        /// <summary>
        /// 连接服务器
        /// </summary>
        public void Start()
        {
            // Only a SocketException is caught: the client is closed and nothing is started, so
            // IsStart keeps its earlier value and no callback runs.
            try
            {
                _client = new TcpClient();
                _client.Connect(_host, _port);
                _stream = _client.GetStream();
            }
            catch (SocketException)
            {
                _client.Close();
                return;
            }
            // The flags are reset before the receive thread starts, so a kick or stop from an
            // earlier connection does not decide how this one ends.
            _stopping = false;
            _kicked = false;
            IsStart = true;
            new Thread(ReceiveLoop) { IsBackground = true }.Start();
            // The first keep-alive goes out 10 s after connecting and then every 10 s on a
            // thread-pool thread, until Close disposes the timer.
            _keepAliveTimer = new Timer(_ => Send(new LoginKeepAlivePacket()), null, KeepAliveInterval, KeepAliveInterval);
        }

        /// <summary>
        /// 退出登录并断开
        /// </summary>
        public void Stop()
        {
            // The logout is written before Close, while the socket is still open; if the
            // connection is already gone, Send returns false and Close still runs.
            _stopping = true;
            Send(new LogOutPacket());
            Close();
        }

        /// <summary>
        /// 登录, 结果由AuthEndNotifyCallBack通知
        /// </summary>
        public void LoginAsync(string userName, string passwordMd5)
        {
            // A new list, so the game notices of this login rebuild it while a list a caller holds
            // keeps the old games.
            CacheCenter.GameInfoList = new List<GameInfo>();
            var packet = new LoginAuthPacket();
            packet.InitData(userName, passwordMd5, true, ClientVer, MajorVer, MinorVer, false, 0, 0, GetVerDllMd5());
            Send(packet);
        }

        /// <summary>
        /// 检查游戏账号: 即已登录的账号
        /// </summary>
        public bool ValidateGameUser(string userName)
        {
            return IsStart && _selfInfo != null && _selfInfo.BaseInfo.UserName == userName;
        }

        /// <summary>
        /// 进入房间, 完成后通知LoginGameServerEndNotifyCallBack与EnterRoomEndNotifyCallBack
        /// </summary>
        public void EnterRoomAsync(int roomId)
        {
            var packet = new EnterRoomPacket();
            packet.InitData(roomId);
            // Recorded before sending; otherwise the receive thread could handle the ack before
            // the number is set, and ignore it.
            _enterRoomSeq = packet.SeqVal;
            Send(packet);
        }

        /// <summary>
        /// 离开房间
        /// </summary>
        public void ExitRoomAsync()
        {
            // State is cleared before the room-0 request, so SetUserList drops any user list reply
            // that arrives later.
            _enterRoomSeq = 0;
            CacheCenter.CurRoomInfo = null;
            CacheCenter.CurGameInfo = null;
            CacheCenter.CurRoomInfoUserList = new List<BattleUserInfo>();
            var packet = new EnterRoomPacket();
            packet.InitData(0);
            Send(packet);
        }

        /// <summary>
        /// 向房间发送聊天消息; flag: 状态消息(Robot*)
        /// </summary>
        /// <returns>是否已发送</returns>
        public bool SendChatMsgAsync(string msg, bool flag)
        {
            if (_selfInfo == null)
            {
                return false;
            }
            var packet = new SendChatMsgPacket();
            packet.InitData(new ChatMsgInfo
            {
                FromID = _selfInfo.BaseInfo.UserId,
                FromName = _selfInfo.BaseInfo.UserName,
                ToName = "",
                Msg = msg,
                FontStyle = new ChatFontStyle { Name = "" }
            });
            return Send(packet);
        }

        /// <summary>
        /// 以参数启动游戏, 并向服务器报告战斗状态直到游戏退出
        /// </summary>
        public void StartGame(string exePath, string gameParam)
        {
            // The game runs in its exe's folder. Fight state true is sent once the process has
            // started, and Exited sends false from another thread when the game ends.
            var process = Process.Start(new ProcessStartInfo(exePath, gameParam)
            {
                UseShellExecute = false,
                WorkingDirectory = Path.GetDirectoryName(exePath)
            });
            SendFightState(true);
            process.EnableRaisingEvents = true;
            process.Exited += (s, e) => SendFightState(false);
        }

        private void SendFightState(bool fightState)
        {
            if (_selfInfo != null)
            {
                var packet = new SendUserFightStatePacket();
                packet.InitData(_selfInfo.BaseInfo.UserId, fightState);
                Send(packet);
            }
        }

        /// <summary>
        /// Lowercase hex of the MD5 of OnlinePlatform.dll in the program directory, two digits per
        /// byte, so bytes 0x0A 0xFF give "0aff". It is an empty string when the file is absent.
        /// </summary>
        private string GetVerDllMd5()
        {
            var path = Path.Combine(_appDirectory ?? "", "OnlinePlatform.dll");
            if (!File.Exists(path))
            {
                return "";
            }
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(File.ReadAllBytes(path)).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// 打包加密并发送; 连接断开时返回false
        /// </summary>
        private bool Send(BaseRequestPacket packet)
        {
            // Packing, after-pack and ciphering run in this order outside the lock, so only the
            // write is serialised.
            packet.DoPack();
            packet.DoAfterPack();
            packet.DoEncrypt();
            var data = packet.GetData().ToArray();
            try
            {
                lock (_sendLock)
                {
                    // Checked under the lock, so once Close has run no write reaches the closed
                    // stream and the call reports false.
                    if (!IsStart)
                    {
                        return false;
                    }
                    _stream.Write(data, 0, data.Length);
                }
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
                // A failed write closes the connection; the blocked read on the receive thread
                // then fails too, and that thread raises the disconnect or kick callback.
                Close();
                return false;
            }
        }

        private void Close()
        {
            lock (_sendLock)
            {
                IsStart = false;
                _keepAliveTimer?.Dispose();
                _client?.Close();
            }
        }

        private void ReceiveLoop()
        {
            // With Pack = 1 the header is three ints and two uints, 20 bytes.
            var headerSize = PacketHelper.GetStructSize(typeof(TcpPacketHeader));
            try
            {
                while (true)
                {
                    var header = (TcpPacketHeader)PacketHelper.BytesToStruct(ReadExactly(headerSize), typeof(TcpPacketHeader));
                    // The body length comes from the header; a DataSize of 0 reads no bytes.
                    var body = PacketHelper.Decrypt(ReadExactly(header.DataSize));
                    Dispatch(header, body);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
            }
            // Closing here stops the timer once the stream has ended. A kick outranks a stop, and
            // a plain disconnect is reported only when Stop was not called.
            Close();
            if (_kicked)
            {
                KickUserNotifyCallBack?.Invoke();
            }
            else if (!_stopping)
            {
                DisconnectsServerNotifyCallBack?.Invoke();
            }
        }

        private byte[] ReadExactly(int count)
        {
            var buffer = new byte[count];
            // Read may return fewer bytes than asked, so this loops: a 20-byte header can arrive
            // as 12 bytes and then 8. A return of 0 means the server closed the connection.
            for (int read = 0, n; read < count; read += n)
            {
                n = _stream.Read(buffer, read, count - read);
                if (n == 0)
                {
                    throw new IOException("connection closed");
                }
            }
            return buffer;
        }

        private void Dispatch(TcpPacketHeader header, byte[] body)
        {
            switch ((ActionFlag)header.ActionCode)
            {
                case ActionFlag.AcLgGameListNotify:
                    var gamePacket = new GameListNotifyPacket();
                    gamePacket.DoUnpack(body);
                    // Rooms come only from the room notices that follow. A second notice for the
                    // same GameId replaces that game, empties its rooms and moves it to the end.
                    gamePacket.GameInfoObj.RoomInfoList = new List<RoomInfo>();
                    CacheCenter.GameInfoList = CacheCenter.GameInfoList.Where(x => x.GameId != gamePacket.GameInfoObj.GameId)
                        .Concat(new[] { gamePacket.GameInfoObj }).ToList();
                    break;
                case ActionFlag.AcLgRoomListNotify:
                    var roomPacket = new RoomListNotifyPacket();
                    roomPacket.DoUnpack(body);
                    // A room whose game has not arrived yet is dropped, so each game's notice has
                    // to come before its rooms.
                    var game = CacheCenter.GameInfoList.FirstOrDefault(x => x.GameId == roomPacket.RoomInfoObj.GameId);
                    if (game != null)
                    {
                        game.RoomInfoList = game.RoomInfoList.Concat(new[] { roomPacket.RoomInfoObj }).ToList();
                    }
                    break;
                case ActionFlag.AcLgAuthEndNotify:
                    var authPacket = new AuthEndNotifyPacket();
                    authPacket.DoUnpack(body);
                    // The callback runs on every result; only ResultCode 0 keeps the user record.
                    if (authPacket.ResultCode == 0)
                    {
                        _selfInfo = authPacket.SelfInfo;
                    }
                    AuthEndNotifyCallBack?.Invoke(authPacket);
                    break;
                case ActionFlag.AcLgEnterRoom:
                    var ackPacket = new EnterRoomAckPacket();
                    ackPacket.DoUnpack(body);
                    // Both the sequence number and ResultCode 0 must match. If no known room has
                    // the acked id, CurRoomInfo and CurGameInfo become null and the user list
                    // reply is dropped, yet LoginGameServerEndNotifyCallBack still runs.
                    if (header.SeqNumber == _enterRoomSeq && ackPacket.BaseAckObj.ResultCode == 0)
                    {
                        var room = CacheCenter.GameInfoList.SelectMany(x => x.RoomInfoList).FirstOrDefault(x => x.RoomId == ackPacket.RoomID);
                        CacheCenter.CurRoomInfo = room;
                        CacheCenter.CurGameInfo = CacheCenter.GameInfoList.FirstOrDefault(x => x.GameId == room?.GameId);
                        var listPacket = new RequestUserListPacket();
                        listPacket.InitData(ackPacket.RoomID);
                        Send(listPacket);
                        LoginGameServerEndNotifyCallBack?.Invoke();
                    }
                    break;
                case ActionFlag.AcLgRequestUserList:
                    var users = new List<BattleUserInfo>();
                    // The body holds an int count at offset 0, then that many records of varying
                    // size. Each read returns the user and its byte length, so with count 2 and a
                    // 30-byte first record the second starts at 34.
                    for (int i = 0, count = PacketHelper.BytesToInt(body.ReadData(0, 4)), pos = 4; i < count; i++)
                    {
                        var user = PacketHelper.ReadBattleUserInfoStruct(body.Skip(pos).ToArray());
                        users.Add(user.Item1);
                        pos += user.Item2;
                    }
                    SetUserList(users);
                    break;
                case ActionFlag.AcLgUserEnterNotify:
                case ActionFlag.AcLgUserLeaveNotify:
                    var changed = PacketHelper.ReadBattleUserInfoStruct(body).Item1;
                    // Any entry with the same UserId is removed first. An enter therefore replaces
                    // a user already listed and moves it to the end, and a leave for an unlisted
                    // user changes nothing.
                    var others = CacheCenter.CurRoomInfoUserList.Where(x => x.BaseInfo.UserId != changed.BaseInfo.UserId);
                    SetUserList((ActionFlag)header.ActionCode == ActionFlag.AcLgUserEnterNotify ? others.Concat(new[] { changed }) : others);
                    break;
                case ActionFlag.AcLgRoomUserNumNotify:
                    // RoomId is at offset 0 and the count at offset 4; every room with that id, in
                    // any game, is changed in place.
                    int roomId = PacketHelper.BytesToInt(body.ReadData(0, 4));
                    foreach (var r in CacheCenter.GameInfoList.SelectMany(x => x.RoomInfoList).Where(x => x.RoomId == roomId))
                    {
                        r.CurUserCount = PacketHelper.BytesToInt(body.ReadData(4, 4));
                    }
                    break;
                case ActionFlag.AcLgChatNotify:
                    var chatPacket = new ChatNotifyPacket();
                    chatPacket.DoUnpack(body);
                    // Only an exact match is a status message; any other text goes to
                    // ChatNotifyCallBack.
                    int robot = Array.IndexOf(RobotMsgs, chatPacket.ChatMsgInfoObj.Msg);
                    if (robot >= 0)
                    {
                        RobotChangeNotifyCallBack?.Invoke(robot + 1, chatPacket.ChatMsgInfoObj.FromName);
                    }
                    else
                    {
                        ChatNotifyCallBack?.Invoke(chatPacket);
                    }
                    break;
                case ActionFlag.AcLgPing:
                    var pingPacket = new PingNotifyPacket();
                    pingPacket.DoUnpack(body);
                    var pingAck = new PingAckPacket();
                    pingAck.InitData(pingPacket.SrcUserID, pingPacket.DestUserID, pingPacket.TickCount);
                    Send(pingAck);
                    break;
                case ActionFlag.AcLgKickUserNotify:
                    _kicked = true;
                    break;
            }
        }

        private void SetUserList(IEnumerable<BattleUserInfo> users)
        {
            // Ignored outside a room. ToList runs the enter and leave case's lazy query over the
            // old list before the field is replaced, which that case relies on.
            if (CacheCenter.CurRoomInfo != null)
            {
                CacheCenter.CurRoomInfoUserList = users.ToList();
                EnterRoomEndNotifyCallBack?.Invoke();
            }
        }
    }
}
