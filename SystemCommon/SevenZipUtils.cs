using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SevenZip;

namespace SystemCommon
{
    /// <summary>
    /// 解压: archives through SevenZip. UnZipGame and UnZipPatch run in the background and report
    /// through their Processing/Finished handlers; ExtractFiles runs at once.
    /// </summary>
    public class SevenZipUtils
    {
        /// <summary>
        /// 游戏包名
        /// </summary>
        public const string GamePackage = "Game.7z";

        /// <summary>
        /// ExtractFiles progress (PercentDone).
        /// </summary>
        public event EventHandler<FileInfoEventArgs> ExtractProcessing;

        /// <summary>
        /// UnZipGame progress; the EventArgs is a PercentDoneEventArgs.
        /// </summary>
        public EventHandler ExtractGameProcessing { get; set; }

        /// <summary>
        /// Called once UnZipGame is over, whether it unpacked or failed.
        /// </summary>
        public EventHandler ExtractGameFinished { get; set; }

        public event EventHandler ExtractPatchProcessing;

        /// <summary>
        /// Raised once UnZipPatch is over, whether it unpacked or failed.
        /// </summary>
        public event EventHandler ExtractPatchFinished;

        /// <summary>
        /// 解压文件 into target, all but the top-level entries named in excluded; false on error.
        /// </summary>
        public bool ExtractFiles(string source, string target, string[] excluded = null)
        {
            try
            {
                using (var extractor = new SevenZipExtractor(source))
                {
                    extractor.FileExtractionStarted += (s, e) => ExtractProcessing?.Invoke(this, e);
                    var names = extractor.ArchiveFileNames
                        .Where(x => excluded == null || !excluded.Contains(x.Split('/', '\\')[0], StringComparer.OrdinalIgnoreCase))
                        .ToArray();
                    extractor.ExtractFiles(target, names);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, source);
                return false;
            }
        }

        /// <summary>
        /// 解压游戏: unpacks sourceFolder\Game.7z into targetFolder when the download has one (a
        /// game without it is already unpacked). The patch (patchName) is unpacked on its own by
        /// UnZipPatch.
        /// </summary>
        public void UnZipGame(string sourceFolder, string targetFolder, string patchName)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    var archive = sourceFolder + "\\" + GamePackage;
                    if (File.Exists(archive))
                    {
                        using (var extractor = new SevenZipExtractor(archive))
                        {
                            extractor.FileExtractionStarted += (s, e) => ExtractGameProcessing?.Invoke(this, e);
                            extractor.ExtractArchive(targetFolder);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex, sourceFolder);
                }
                ExtractGameFinished?.Invoke(this, new PercentDoneEventArgs(100));
            });
        }

        /// <summary>
        /// 解压补丁: unpacks the archive into the folder folderInTarget ("\" for targetFolder itself).
        /// </summary>
        public void UnZipPatch(string archive, string targetFolder, string folderInTarget)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    ExtractPatchProcessing?.Invoke(this, EventArgs.Empty);
                    var folder = folderInTarget.Trim('\\') == "" ? targetFolder : targetFolder + "\\" + folderInTarget.Trim('\\');
                    using (var extractor = new SevenZipExtractor(archive))
                    {
                        extractor.ExtractArchive(folder);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex, archive);
                }
                ExtractPatchFinished?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// 应用包类型: Apk when the archive holds a .dsy, Plugin when it holds a Plugin_*.dll, else
        /// Theme. fileName is the .dsy's path in targetFolder, "" for a plug-in, the archive's first
        /// file for a theme.
        /// </summary>
        public PackageType CheckArchiveType(string archive, string targetFolder, out string fileName)
        {
            using (var extractor = new SevenZipExtractor(archive))
            {
                var names = extractor.ArchiveFileNames;
                var apk = names.FirstOrDefault(x => x.EndsWith(".dsy", StringComparison.OrdinalIgnoreCase));
                if (apk != null)
                {
                    fileName = Path.Combine(targetFolder, apk);
                    return PackageType.Apk;
                }
                if (names.Any(x => Path.GetFileName(x).StartsWith("Plugin_", StringComparison.OrdinalIgnoreCase) && x.EndsWith(".dll", StringComparison.OrdinalIgnoreCase)))
                {
                    fileName = "";
                    return PackageType.Plugin;
                }
                fileName = names.FirstOrDefault() ?? "";
                return PackageType.Theme;
            }
        }
    }
}
