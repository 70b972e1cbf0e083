/*
 * Lazily looks up the DuOS install directory through DuOSApi.GetDuOSInstallDir and builds two
 * program paths by combining it with names from StringDecrypt.Decrypt. Each value is cached in a
 * static field. The path getters read DuOS_InstallDir first, so the first access to either one can
 * trigger the directory lookup.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace AndroidCommon.DuOS
{
    class DuOSClientPath
    {
        private static string duOS_InstallDir;

        public static string DuOS_InstallDir
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A null or whitespace result is not kept as cached, so a failed lookup runs again
                // on every access.
                if (string.IsNullOrWhiteSpace(duOS_InstallDir) == true)
                {
                    duOS_InstallDir = DuOSApi.GetDuOSInstallDir();
                }

                return duOS_InstallDir;
            }
        }

        private static string duOS_MainProgram_Path;
        public static string DuOS_MainProgram_Path
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns null while the install directory is null or whitespace, so callers must
                // check for null before using the path.
                if (string.IsNullOrWhiteSpace(duOS_MainProgram_Path) == true
                    && string.IsNullOrWhiteSpace(DuOS_InstallDir) == false)
                {
                    duOS_MainProgram_Path = Path.Combine(DuOS_InstallDir, StringDecrypt.Decrypt(7728));
                }

                return duOS_MainProgram_Path;
            }
        }

        private static string duOS_InstallAppProgram_Path;

        public static string DuOS_InstallAppProgram_Path
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (string.IsNullOrWhiteSpace(duOS_InstallAppProgram_Path) == true 
                    && string.IsNullOrWhiteSpace(DuOS_InstallDir) == false)
                {
                    duOS_InstallAppProgram_Path = Path.Combine(DuOS_InstallDir, StringDecrypt.Decrypt(7748));
                }

                return duOS_InstallAppProgram_Path;
            }
        }
    }
}
