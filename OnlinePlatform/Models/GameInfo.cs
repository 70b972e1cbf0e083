/*
 * Describes one game entry for the lobby: its id and name, the executable with its argument
 * string, an icon value, inject settings with a DLL name, that DLL's hash string and a separate
 * inject executable, and the list of rooms under the game. All members are plain fields behind
 * pass-through properties, so nothing here checks paths, hashes or values. A new entry has null
 * strings, zero bytes and no room list.
 */
using System.Collections.Generic;

namespace OnlinePlatform.Models
{
    public class GameInfo
    {
        private int _GameId;
        private string _GameName;
        private string _GameExe;
        private string _GameParam;
        private byte _GameIcon;
        private byte _GameInject;
        private string _GameDLL;
        /// <summary>
        /// GameDLLMD5 is only a string stored as given; no hash is computed or compared in this
        /// class.
        /// </summary>
        private string _GameDLLMD5;
        private string _GameInjectExe;
        /// <summary>
        /// RoomInfoList starts null, so callers must assign a list before adding rooms; the getter
        /// returns the same list object, so rooms added through it change this entry's list
        /// directly.
        /// </summary>
        private List<RoomInfo> _RoomInfoList;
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
        public string GameName
        {
            get
            {
                return _GameName;
            }
            set
            {
                _GameName = value;
            }
        }
        public string GameExe
        {
            get
            {
                return _GameExe;
            }
            set
            {
                _GameExe = value;
            }
        }
        public string GameParam
        {
            get
            {
                return _GameParam;
            }
            set
            {
                _GameParam = value;
            }
        }
        public byte GameIcon
        {
            get
            {
                return _GameIcon;
            }
            set
            {
                _GameIcon = value;
            }
        }
        public byte GameInject
        {
            get
            {
                return _GameInject;
            }
            set
            {
                _GameInject = value;
            }
        }
        public string GameDLL
        {
            get
            {
                return _GameDLL;
            }
            set
            {
                _GameDLL = value;
            }
        }
        public string GameDLLMD5
        {
            get
            {
                return _GameDLLMD5;
            }
            set
            {
                _GameDLLMD5 = value;
            }
        }
        public string GameInjectExe
        {
            get
            {
                return _GameInjectExe;
            }
            set
            {
                _GameInjectExe = value;
            }
        }
        public List<RoomInfo> RoomInfoList
        {
            get
            {
                return _RoomInfoList;
            }
            set
            {
                _RoomInfoList = value;
            }
        }

    }
}
