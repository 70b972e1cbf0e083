/*
 * Carries one user's profile as plain values: an id, name and password strings, a level with its
 * name, an icon, online time, a VIP level, two currency counters and an admin value. Every
 * property stores and returns its field unchanged, so a new instance starts with every number at 0
 * and every string null until the caller fills it in.
 */
namespace OnlinePlatform.Models
{
    public class BaseUserInfo
    {
        private int _UserId;
        private string _UserName;
        private string _Password;
        private int _Level;
        private string _LevelName;
        private int _IconID;
        private int _OnlineTime;
        private int _VipLevel;
        private int _Gold;
        private int _Bean;
        private int _AdminRight;
        /// <summary>
        /// Setters assign directly, so no property here rejects negative or out-of-range numbers,
        /// and callers must enforce any limits on level, VIP level or currency themselves.
        /// </summary>
        public int UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                _UserId = value;
            }
        }
        public string UserName
        {
            get
            {
                return _UserName;
            }
            set
            {
                _UserName = value;
            }
        }
        /// <summary>
        /// Password is stored and returned exactly as set; nothing in this class transforms it.
        /// </summary>
        public string Password
        {
            get
            {
                return _Password;
            }
            set
            {
                _Password = value;
            }
        }
        public int Level
        {
            get
            {
                return _Level;
            }
            set
            {
                _Level = value;
            }
        }
        public string LevelName
        {
            get
            {
                return _LevelName;
            }
            set
            {
                _LevelName = value;
            }
        }
        public int IconID
        {
            get
            {
                return _IconID;
            }
            set
            {
                _IconID = value;
            }
        }
        public int OnlineTime
        {
            get
            {
                return _OnlineTime;
            }
            set
            {
                _OnlineTime = value;
            }
        }
        public int VipLevel
        {
            get
            {
                return _VipLevel;
            }
            set
            {
                _VipLevel = value;
            }
        }
        /// <summary>
        /// Gold and Bean are 32-bit ints, so in unchecked code adding to them past int.MaxValue
        /// wraps to a negative number instead of failing here.
        /// </summary>
        public int Gold
        {
            get
            {
                return _Gold;
            }
            set
            {
                _Gold = value;
            }
        }
        public int Bean
        {
            get
            {
                return _Bean;
            }
            set
            {
                _Bean = value;
            }
        }
        public int AdminRight
        {
            get
            {
                return _AdminRight;
            }
            set
            {
                _AdminRight = value;
            }
        }

    }
}
