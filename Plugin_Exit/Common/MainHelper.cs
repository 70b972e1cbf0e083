/*
 * Holds one shared UserControlMain that is built lazily on first access.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace Plugin_Exit.Common
{
    public class MainHelper
    {
        static UserControlMain _userControlMain;
        public static UserControlMain UserControlMain
        {
            get
            {
                // The control is created only on the first read, and every later read returns that
                // same instance.
                if (_userControlMain == null)
                {
                    _userControlMain = new UserControlMain();
                }
                return _userControlMain;
            }
        }
    }
}
