// Stand-in for SevenZipSharp's SevenZipExtractor (the 7-Zip wrapper): reads 7z, zip, rar and tar archives
// through SharpCompress.
using System;
using System.Collections.Generic;
using System.Linq;
using SharpCompress.Archives;
using SharpCompress.Common;

namespace SevenZip
{
    public class SevenZipExtractor : IDisposable
    {
        private readonly IArchive _archive;

        public SevenZipExtractor(string archiveFullName)
        {
            _archive = ArchiveFactory.Open(archiveFullName);
        }

        /// <summary>
        /// Raised before each file is written, with the percent of files done.
        /// </summary>
        public event EventHandler<FileInfoEventArgs> FileExtractionStarted;

        /// <summary>
        /// The paths of the archive's files and folders.
        /// </summary>
        public IList<string> ArchiveFileNames
        {
            get { return _archive.Entries.Select(x => x.Key).ToList(); }
        }

        public void ExtractArchive(string directory)
        {
            Extract(directory, _archive.Entries.ToList());
        }

        /// <summary>
        /// Extracts the entries whose paths are given.
        /// </summary>
        public void ExtractFiles(string directory, params string[] fileNames)
        {
            Extract(directory, _archive.Entries.Where(x => fileNames.Contains(x.Key)).ToList());
        }

        private void Extract(string directory, List<IArchiveEntry> entries)
        {
            System.IO.Directory.CreateDirectory(directory);
            var files = entries.Where(x => !x.IsDirectory).ToList();
            for (int i = 0; i < files.Count; i++)
            {
                FileExtractionStarted?.Invoke(this, new FileInfoEventArgs((byte)(i * 100 / files.Count)));
                files[i].WriteToDirectory(directory, new ExtractionOptions { ExtractFullPath = true, Overwrite = true });
            }
        }

        public void Dispose()
        {
            _archive.Dispose();
        }
    }
}
