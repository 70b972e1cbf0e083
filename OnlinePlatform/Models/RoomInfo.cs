/*
 * Describes one room of a game in the lobby, as the room list notice carries it: the game and room
 * ids, the room name, its player counts and limits, the tracker address, an extra inject DLL, the
 * game checksum string and the lowest user level admitted. Plain fields behind pass-through
 * properties, like GameInfo.
 */
namespace OnlinePlatform.Models
{
    /// <summary>
    /// A mutable record: NetHookClient keeps these in GameInfo.RoomInfoList and changes
    /// CurUserCount in place, so every holder of the object sees the new count.
    /// </summary>
    public class RoomInfo
    {
        /// <summary>
        /// Backing fields; each property below only reads or writes its own field, with no checks.
        /// </summary>
        private int _GameId;
        private int _RoomId;
        private string _RoomName;
        private bool _UseRandomVIP;
        private int _CurUserCount;
        private int _MaxNormalPlayer;
        private int _MaxPlayer;
        private int _CheatUserCount;
        private string _TrackerIP;
        private short _TrackerPort;
        private string _ExtInjectDLL;
        private string _GameCheckSum;
        private int _EnterUserMinLevel;
        /// <summary>
        /// Links the room to GameInfo.GameId; NetHookClient drops a room notice whose GameId
        /// matches no game it holds, and picks CurGameInfo by it after entering.
        /// </summary>
        public int GameId
        {
            get
            {
                return _GameId;
            }
            set
            {
                _GameId = value;
            }
        }
        /// <summary>
        /// The enter-room ack takes the first room with the acked id across all games, while the
        /// user number notice updates every room with its id.
        /// </summary>
        public int RoomId
        {
            get
            {
                return _RoomId;
            }
            set
            {
                _RoomId = value;
            }
        }
        public string RoomName
        {
            get
            {
                return _RoomName;
            }
            set
            {
                _RoomName = value;
            }
        }
        public bool UseRandomVIP
        {
            get
            {
                return _UseRandomVIP;
            }
            set
            {
                _UseRandomVIP = value;
            }
        }
        /// <summary>
        /// Starts as the room list notice set it and is then overwritten by each room user number
        /// notice for this RoomId.
        /// </summary>
        public int CurUserCount
        {
            get
            {
                return _CurUserCount;
            }
            set
            {
                _CurUserCount = value;
            }
        }
        public int MaxNormalPlayer
        {
            get
            {
                return _MaxNormalPlayer;
            }
            set
            {
                _MaxNormalPlayer = value;
            }
        }
        public int MaxPlayer
        {
            get
            {
                return _MaxPlayer;
            }
            set
            {
                _MaxPlayer = value;
            }
        }
        public int CheatUserCount
        {
            get
            {
                return _CheatUserCount;
            }
            set
            {
                _CheatUserCount = value;
            }
        }
        public string TrackerIP
        {
            get
            {
                return _TrackerIP;
            }
            set
            {
                _TrackerIP = value;
            }
        }
        /// <summary>
        /// Signed 16 bits: a port above 32767 reads negative, so 40000 is held as -25536 and gives
        /// the port back when cast to ushort.
        /// </summary>
        public short TrackerPort
        {
            get
            {
                return _TrackerPort;
            }
            set
            {
                _TrackerPort = value;
            }
        }
        public string ExtInjectDLL
        {
            get
            {
                return _ExtInjectDLL;
            }
            set
            {
                _ExtInjectDLL = value;
            }
        }
        public string GameCheckSum
        {
            get
            {
                return _GameCheckSum;
            }
            set
            {
                _GameCheckSum = value;
            }
        }
        public int EnterUserMinLevel
        {
            get
            {
                return _EnterUserMinLevel;
            }
            set
            {
                _EnterUserMinLevel = value;
            }
        }

    }
}
