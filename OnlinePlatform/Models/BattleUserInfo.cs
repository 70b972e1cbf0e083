/*
 * Wraps a user's profile with per-battle state: a virtual address string, a fight flag and a ping
 * number, all held as plain settable values.
 */
namespace OnlinePlatform.Models
{
    public class BattleUserInfo
    {
        private BaseUserInfo _BaseInfo;
        private string _VirtualIP;
        private bool _FightState;
        private int _Ping;
        /// <summary>
        /// Holds a reference to the profile object, not a copy, so edits made through BaseInfo show
        /// in every holder of that same instance; it is null until set.
        /// </summary>
        public BaseUserInfo BaseInfo
        {
            get
            {
                return _BaseInfo;
            }
            set
            {
                _BaseInfo = value;
            }
        }
        public string VirtualIP
        {
            get
            {
                return _VirtualIP;
            }
            set
            {
                _VirtualIP = value;
            }
        }
        public bool FightState
        {
            get
            {
                return _FightState;
            }
            set
            {
                _FightState = value;
            }
        }
        public int Ping
        {
            get
            {
                return _Ping;
            }
            set
            {
                _Ping = value;
            }
        }

    }
}
