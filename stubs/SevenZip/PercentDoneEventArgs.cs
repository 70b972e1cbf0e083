// Stand-in for SevenZipSharp's PercentDoneEventArgs (the 7-Zip wrapper): the percent done of an extraction.
using System;

namespace SevenZip
{
    public class PercentDoneEventArgs : EventArgs
    {
        public PercentDoneEventArgs(byte percentDone)
        {
            PercentDone = percentDone;
        }

        /// <summary>
        /// 0-100
        /// </summary>
        public byte PercentDone { get; }
    }
}
