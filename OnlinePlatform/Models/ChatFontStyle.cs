/*
 * Holds font settings for chat text: a face name, a color number, a size and four style values,
 * each kept exactly as assigned.
 */
namespace OnlinePlatform.Models
{
    public class ChatFontStyle
    {
        private string _Name;
        private int _Color;
        /// <summary>
        /// Size is a byte, so it holds only 0 to 255; an unchecked cast from a larger int keeps
        /// just the low eight bits, so 300 becomes 44.
        /// </summary>
        private byte _Size;
        private byte _Bold;
        private byte _Italic;
        private byte _Underline;
        private byte _Strikeout;
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }
        public int Color
        {
            get
            {
                return _Color;
            }
            set
            {
                _Color = value;
            }
        }
        public byte Size
        {
            get
            {
                return _Size;
            }
            set
            {
                _Size = value;
            }
        }
        /// <summary>
        /// Bold, Italic, Underline and Strikeout are bytes, not bools, so any value from 0 to 255
        /// is accepted and nothing here limits them to two states.
        /// </summary>
        public byte Bold
        {
            get
            {
                return _Bold;
            }
            set
            {
                _Bold = value;
            }
        }
        public byte Italic
        {
            get
            {
                return _Italic;
            }
            set
            {
                _Italic = value;
            }
        }
        public byte Underline
        {
            get
            {
                return _Underline;
            }
            set
            {
                _Underline = value;
            }
        }
        public byte Strikeout
        {
            get
            {
                return _Strikeout;
            }
            set
            {
                _Strikeout = value;
            }
        }
    }
}
