/*
 * Describes one chat message: the sender and receiver, each given by both id and name, the text, a
 * private flag and the font styling to draw it with.
 */
namespace OnlinePlatform.Models
{
    public class ChatMsgInfo
    {
        /// <summary>
        /// Ids and names are separate fields with no link kept between them, so a caller that
        /// changes FromID or ToID must also update the matching name.
        /// </summary>
        private int _FromID;
        private int _ToID;
        private string _FromName;
        private string _ToName;
        private string _Msg;
        /// <summary>
        /// IsPrivate defaults to false, so a message counts as non-private unless the flag is set.
        /// </summary>
        private bool _IsPrivate;
        private ChatFontStyle _FontStyle;
        public int FromID
        {
            get
            {
                return _FromID;
            }
            set
            {
                _FromID = value;
            }
        }
        public int ToID
        {
            get
            {
                return _ToID;
            }
            set
            {
                _ToID = value;
            }
        }
        public string FromName
        {
            get
            {
                return _FromName;
            }
            set
            {
                _FromName = value;
            }
        }
        public string ToName
        {
            get
            {
                return _ToName;
            }
            set
            {
                _ToName = value;
            }
        }
        public string Msg
        {
            get
            {
                return _Msg;
            }
            set
            {
                _Msg = value;
            }
        }
        public bool IsPrivate
        {
            get
            {
                return _IsPrivate;
            }
            set
            {
                _IsPrivate = value;
            }
        }
        /// <summary>
        /// FontStyle holds a shared reference and is null on a new message, so readers must handle
        /// a missing style.
        /// </summary>
        public ChatFontStyle FontStyle
        {
            get
            {
                return _FontStyle;
            }
            set
            {
                _FontStyle = value;
            }
        }

    }
}
