/*
 * Starts external programs in two ways. StartProcess launches a program hidden with its streams
 * redirected and can wait for it to finish, which uninstallDuOS relies on. CreateProcess passes
 * the path, argument string, working directory and a show flag to one of three native functions,
 * chosen by the requested permission level. Both skip a blank path and log exceptions instead of
 * throwing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SystemCommon;

namespace AndroidCommon.DuOS
{
    public class DuOSUtility
    {
        /// <summary>
        /// One of these three native functions is picked by ProcessPermissions in CreateProcess;
        /// their bool results are not checked.
        /// </summary>
        [DllImport("SystemTools.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern bool CreateProcessLow(string lpFile, string lpParameters, string lpDirectory, int nShowCmd);

        [DllImport("SystemTools.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern bool CreateProcessMedium(string lpFile, string lpParameters, string lpDirectory, int nShowCmd);

        [DllImport("SystemTools.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern bool CreateProcessHigh(string lpFile, string lpParameters, string lpDirectory, int nShowCmd);
        
        /// <summary>
        /// Runs a program hidden and, by default, blocks until it exits, with no timeout. Its
        /// output is read and dropped while it waits, so a full pipe never stalls it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StartProcess(string path, string args = "", bool waitExit = true)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(path))
                {
                    using (var p = new Process())
                    {
                        p.StartInfo.FileName = path;
                        if (!string.IsNullOrWhiteSpace(args))
                        {
                            p.StartInfo.Arguments = args;
                        }

                        // Shell execute must be off for stream redirection; Process.Start throws
                        // otherwise.
                        p.StartInfo.UseShellExecute = false;
                        p.StartInfo.RedirectStandardInput = true;
                        p.StartInfo.RedirectStandardOutput = true;
                        p.StartInfo.RedirectStandardError = true;
                        p.StartInfo.CreateNoWindow = true;
                        // For a bare file name GetDirectoryName gives an empty string, and the
                        // child then runs in the current directory.
                        p.StartInfo.WorkingDirectory = Path.GetDirectoryName(path);
                        p.StartInfo.Verb = (7296).ToLetter();

                        // When waitExit is false the method returns at once; disposing the Process
                        // object only releases its handle and does not end the program.
                        p.Start();
                        if (waitExit)
                        {
                            p.BeginOutputReadLine();
                            p.BeginErrorReadLine();
                            p.WaitForExit();
                        }
                    }
                }
            }
            catch (Exception e) { LogHelper.Error(e, ""); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateProcess(string path, string args = "", ProcessPermissions pp = ProcessPermissions.Medium)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(path))
                {
                    // Blank args become null so the native call receives no parameter string;
                    // otherwise the string is built from a format template.
                    args = string.IsNullOrWhiteSpace(args) ? null : string.Format((8688).ToLetter(), args);
                    var ownerPath = Path.GetDirectoryName(path);
                    // Passed as nShowCmd; in Win32, 5 is SW_SHOW, so the started program's window
                    // is shown.
                    const int show = 5;

                    // A value outside the three cases starts nothing and logs nothing.
                    switch (pp)
                    {
                        case ProcessPermissions.Low:
                            CreateProcessLow(path, args, ownerPath, show);
                            break;
                        case ProcessPermissions.Medium:
                            CreateProcessMedium(path, args, ownerPath, show);
                            break;
                        case ProcessPermissions.High:
                            CreateProcessHigh(path, args, ownerPath, show);
                            break;
                    }
                }
            }
            catch (Exception e) { LogHelper.Error(e, ""); }
        }

    }
}
