// Stand-in for the online-game community server that OnlinePlatform.NetHookClient talks to. TCP on
// 127.0.0.1 in 012's protocol, with 012's own header, checksums, cipher and packet readers: login
// against the users of data/OnlineServer.json (password compared as MD5), then that file's game and
// room lists, AuthEndNotify and a ping; enter and leave a room (leaving = room 0), user list, user
// enter/leave and room user number notices, chat relayed to the room, keep-alive (a connection
// silent for IdleTimeout is closed), fight state. A second login of one user kicks the first.
// Body layouts with no parser in 012 are those NetHookClient reads (see there).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using OnlinePlatform.Models;
using OnlinePlatform.Packets;
using OnlinePlatform.Packets.RequestPackets;
using OnlinePlatform.Utils;

namespace OnlineServer
{
    public class OnlineServer : IDisposable
    {
        /// <summary>The server's data file: users (with plain passwords), games and rooms.</summary>
        public class Data
        {
            public List<BaseUserInfo> Users { get; set; }
            public List<GameInfo> Games { get; set; }
            public List<RoomInfo> Rooms { get; set; }
        }

        private class Session
        {
            public TcpClient Client;
            public BaseUserInfo User;
            public int RoomId;
            public bool FightState;
        }

        public const int IdleTimeout = 60000;

        private static readonly int HeaderSize = PacketHelper.GetStructSize(typeof(TcpPacketHeader));
        private readonly TcpListener listener;
        private readonly Data data;
        private readonly List<Session> sessions = new List<Session>();

        static OnlineServer()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>Port 0 takes a free port; Port tells it after Start.</summary>
        public OnlineServer(int port, string dataFile = null)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            data = JsonSerializer.Deserialize<Data>(File.ReadAllText(dataFile ?? Path.Combine(AppContext.BaseDirectory, "data", "OnlineServer.json")));
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public OnlineServer Start()
        {
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
            return this;
        }

        /// <summary>Stops listening and drops every connection.</summary>
        public void Dispose()
        {
            listener.Stop();
            lock (sessions)
            {
                sessions.ForEach(s => s.Client.Close());
            }
        }

        private void AcceptLoop()
        {
            while (true)
            {
                Session session;
                try
                {
                    session = new Session { Client = listener.AcceptTcpClient() };
                }
                // Stopped before or while waiting.
                catch (Exception ex) when (ex is SocketException || ex is InvalidOperationException || ex is ObjectDisposedException)
                {
                    return;
                }
                session.Client.ReceiveTimeout = IdleTimeout;
                lock (sessions)
                {
                    sessions.Add(session);
                }
                new Thread(() => Serve(session)) { IsBackground = true }.Start();
            }
        }

        private void Serve(Session s)
        {
            try
            {
                var stream = s.Client.GetStream();
                while (true)
                {
                    var header = (TcpPacketHeader)PacketHelper.BytesToStruct(ReadExactly(stream, HeaderSize), typeof(TcpPacketHeader));
                    var body = PacketHelper.Decrypt(ReadExactly(stream, header.DataSize));
                    lock (sessions)
                    {
                        Handle(s, header, body);
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
            }
            lock (sessions)
            {
                Leave(s);
                sessions.Remove(s);
            }
            s.Client.Close();
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            stream.ReadExactly(buffer, 0, count);
            return buffer;
        }

        private void Handle(Session s, TcpPacketHeader header, byte[] body)
        {
            var reader = new Reader(body);
            switch ((ActionFlag)header.ActionCode)
            {
                case ActionFlag.AcLgAuth:
                    Login(s, header.SeqNumber, reader.Str(), reader.Str());
                    break;
                case ActionFlag.AcLgLogout:
                    Leave(s);
                    s.Client.Close();
                    break;
                case ActionFlag.AcLgEnterRoom:
                    EnterRoom(s, header.SeqNumber, reader.Int());
                    break;
                case ActionFlag.AcLgRequestUserList:
                    var members = Members(reader.Int()).ToList();
                    Send(s, ActionFlag.AcLgRequestUserList, header.SeqNumber,
                        Join(new[] { Int(members.Count) }.Concat(members.Select(BattleUser)).ToArray()));
                    break;
                case ActionFlag.AcLgChatNotify:
                    if (s.User != null)
                    {
                        foreach (var to in Members(s.RoomId))
                        {
                            Send(to, ActionFlag.AcLgChatNotify, header.SeqNumber, body);
                        }
                    }
                    break;
                case ActionFlag.AcLgFightStateNotify:
                    reader.Int();
                    s.FightState = reader.Bool();
                    break;
            }
        }

        private void Login(Session s, int seq, string userName, string passwordMd5)
        {
            var user = data.Users.FirstOrDefault(x => x.UserName == userName);
            if (user == null || !string.Equals(Md5(user.Password), passwordMd5, StringComparison.OrdinalIgnoreCase))
            {
                Send(s, ActionFlag.AcLgAuthEndNotify, seq, Join(Int(1), Str("用户名或密码错误"), BattleUser(new Session { User = new BaseUserInfo() }), Str(""), Bool(false)));
                return;
            }
            foreach (var old in sessions.Where(x => x != s && x.User?.UserId == user.UserId).ToList())
            {
                Send(old, ActionFlag.AcLgKickUserNotify, 0, new byte[0]);
                Leave(old);
                old.Client.Close();
            }
            s.User = user;
            foreach (var game in data.Games)
            {
                Send(s, ActionFlag.AcLgGameListNotify, seq, Join(Int(game.GameId), Str(game.GameName), Str(game.GameExe), Str(game.GameParam),
                    new[] { game.GameIcon, game.GameInject }, Str(game.GameDLL), Str(game.GameDLLMD5), Str(game.GameInjectExe)));
            }
            foreach (var r in data.Rooms)
            {
                Send(s, ActionFlag.AcLgRoomListNotify, seq, Join(Int(r.GameId), Int(r.RoomId), Str(r.RoomName), Bool(r.UseRandomVIP), Int(Members(r.RoomId).Count()),
                    Int(r.MaxNormalPlayer), Int(r.MaxPlayer), Int(r.CheatUserCount), Str(r.TrackerIP), PacketHelper.ShortToBytes(r.TrackerPort),
                    Str(r.ExtInjectDLL), Str(r.GameCheckSum), Int(r.EnterUserMinLevel)));
            }
            Send(s, ActionFlag.AcLgAuthEndNotify, seq, Join(Int(0), Str(""), BattleUser(s), Str(""), Bool(false)));

            var ping = new PingPacket();
            ping.InitData(0, user.UserId, Environment.TickCount);
            ping.DoPack();
            ping.DoAfterPack();
            ping.DoEncrypt();
            Write(s, ping.GetData().ToArray());
        }

        private void EnterRoom(Session s, int seq, int roomId)
        {
            var room = data.Rooms.FirstOrDefault(x => x.RoomId == roomId);
            string error = roomId == 0 ? "" : room == null ? "房间不存在"
                : Members(roomId).Count(x => x != s) >= room.MaxNormalPlayer ? "roomIsFull" : "";
            if (error == "" && s.User != null)
            {
                Leave(s);
                s.RoomId = roomId;
                if (roomId != 0)
                {
                    Notify(s, ActionFlag.AcLgUserEnterNotify);
                }
            }
            Send(s, ActionFlag.AcLgEnterRoom, seq, Join(Int(error == "" ? 0 : 1), Str(error), Int(roomId), BattleUser(s), Str("")));
        }

        /// <summary>Takes the user out of its room, telling the room and everyone the new count.</summary>
        private void Leave(Session s)
        {
            if (s.RoomId != 0)
            {
                Notify(s, ActionFlag.AcLgUserLeaveNotify);
                s.RoomId = 0;
            }
        }

        private void Notify(Session s, ActionFlag change)
        {
            foreach (var to in Members(s.RoomId).Where(x => x != s))
            {
                Send(to, change, 0, BattleUser(s));
            }
            int count = Members(s.RoomId).Count() - (change == ActionFlag.AcLgUserLeaveNotify ? 1 : 0);
            foreach (var to in sessions.Where(x => x.User != null))
            {
                Send(to, ActionFlag.AcLgRoomUserNumNotify, 0, Join(Int(s.RoomId), Int(count)));
            }
        }

        private IEnumerable<Session> Members(int roomId) => sessions.Where(x => x.User != null && x.RoomId == roomId);

        private static void Send(Session to, ActionFlag code, int seq, byte[] body)
        {
            var header = new TcpPacketHeader { ActionCode = (int)code, SeqNumber = seq, DataSize = body.Length };
            int covered = HeaderSize - PacketHelper.GetStructSize(typeof(CheckSum));
            header.CheckSumObj = new CheckSum
            {
                HeaderSum = CRC32.GetCRC32(PacketHelper.StructToBytes(header).Take(covered).ToArray()),
                DataSum = CRC32.GetCRC32(body)
            };
            Write(to, PacketHelper.StructToBytes(header).Concat(PacketHelper.Encrypt((byte[])body.Clone())).ToArray());
        }

        private static void Write(Session to, byte[] frame)
        {
            try
            {
                to.Client.GetStream().Write(frame, 0, frame.Length);
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
            }
        }

        private static byte[] BattleUser(Session s)
        {
            var u = s.User;
            return Join(Int(u.UserId), Str(u.UserName), Str(""), Int(u.Level), Str(u.LevelName), Int(u.IconID), Int(u.OnlineTime),
                Int(u.VipLevel), Int(u.Gold), Int(u.Bean), Int(u.AdminRight), Str("127.0.0.1"), Bool(s.FightState));
        }

        private static byte[] Join(params byte[][] parts) => parts.SelectMany(x => x).ToArray();
        private static byte[] Int(int value) => PacketHelper.IntToBytes(value);
        private static byte[] Bool(bool value) => PacketHelper.BoolToBytes(value);
        private static byte[] Str(string value) => PacketHelper.StringToBytes(value ?? "");

        private static string Md5(string text) =>
            string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));

        /// <summary>Reads a request body field by field.</summary>
        private class Reader
        {
            private readonly byte[] body;
            private int pos;

            public Reader(byte[] body)
            {
                this.body = body;
            }

            public int Int() => PacketHelper.BytesToInt(Take(4));
            public bool Bool() => PacketHelper.BytesToBool(Take(1));
            public string Str() => PacketHelper.BytesToString(Take(PacketHelper.BytesToShort(Take(2))));

            private byte[] Take(int count)
            {
                var bytes = body.ReadData(pos, count);
                pos += count;
                return bytes;
            }
        }
    }
}
