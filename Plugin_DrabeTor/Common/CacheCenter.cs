/*
 * Keeps one game list in a static field, shared process-wide through AllGameList with no locking.
 */
using Plugin_DrabeTor.Model;

namespace Plugin_DrabeTor.Common
{
    public class CacheCenter
    {
        private static ModelGameAllList allGameList;

        public static ModelGameAllList AllGameList
        {
            get { return allGameList; }
            set { allGameList = value; }
        }

    }
}
