// Stand-in for SevenZipSharp's FileInfoEventArgs (the 7-Zip wrapper): raised as each file of an archive starts.
namespace SevenZip
{
    public class FileInfoEventArgs : PercentDoneEventArgs
    {
        public FileInfoEventArgs(byte percentDone) : base(percentDone)
        {
        }
    }
}
