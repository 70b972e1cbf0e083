/*
 * Hands out sequence numbers from one static counter that each read of Seq increments under a
 * lock, so the first read returns 1.
 */
namespace OnlinePlatform.Utils
{
    public class SeqAllocator
    {
        private static int seq = 0;
        private static object objLock = new object();

        public static int Seq
        {
            get
            {
                int retSeq = 0;
                lock (objLock)
                {
                    ++seq;
                    retSeq = seq;
                }
                return retSeq;
            }
        }
    }
}
