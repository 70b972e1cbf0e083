/*
 * Installs the emulator from a given installer after removing any earlier install, then drives the
 * installer's window until it shows completion. InstallDuOS resets the SDK object, exits a running
 * instance and calls uninstallDuOS once per known product code. It then starts the installer,
 * waits for its main window, hides it, and polls for a completion control before killing the
 * installer process. Success is reported only when that control appears before the installer exits
 * on its own; any exception yields false.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using SystemCommon;
using SystemData.Model;

namespace AndroidCommon.DuOS
{
    public class DuOSManage
    {
        /// <summary>
        /// 安装独立OS，返回安装成功标识
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool InstallDuOS(string exePath)
        {
            var flag = false;

            try
            {
                //重置sdk对象
                AppUtils.ResetApp();

                //如果已经安装了独立OS，则先尝试卸载
                if (DuOSApi.HasInstallDuOS())
                {
                    //先尝试退出应用
                    DuOSApi.ExitDuOS(true);

                    //草他的，这货安装功能真是奇葩得令人咬牙切齿，用定制代码安装。
                    //每次安装之后都会有一个新的产品码(ProductCode)，想想都蛋疼。
                    //但是为了保证兼容，就得乖乖的重复的卸载操作，一遍又一遍。
                    var uninitCodeList = new List<string>();
                    // The codes come from a comma-separated string plus one more code; a string
                    // holding two codes gives three uninstall attempts. Each attempt is
                    // independent and its result is not checked.
                    uninitCodeList.AddRange((8154).ToLetter().Split(','));
                    uninitCodeList.Add((8304).ToLetter());

                    foreach (var productCode in uninitCodeList)
                    {
                        uninstallDuOS(productCode);
                    }

                    // Gives the removals time to settle before the installer starts.
                    Thread.Sleep(2000);
                }

                //启动安装
                using (var p = new Process())
                {
                    p.StartInfo.FileName = exePath;
                    p.Start();

                    //前面卸载了，那么可以确保它要替换的进程已经关闭，释放资源了
                    var className = (7782).ToLetter();
                    // Can be zero here; the loop below searches again until a matching window is
                    // found.
                    var hWnd = new IntPtr(WindowsAPI.FindWindow(className, string.Empty));
                    // Waits, polling every 100 ms while the installer runs, for a top-level window
                    // (no parent) of that class that holds the expected child control.
                    while (!p.HasExited)
                    {
                        hWnd = new IntPtr(WindowsAPI.FindWindow(className, string.Empty));
                        if (hWnd != IntPtr.Zero)
                        {
                            var subHwnd = WindowsAPI.FindWindowEx(hWnd, IntPtr.Zero, (8380).ToLetter(), string.Empty);
                            var parent = WindowsAPI.GetParent(hWnd);
                            if (subHwnd != IntPtr.Zero && parent == IntPtr.Zero)
                            {
                                break;
                            }
                        }

                        Thread.Sleep(100);
                    }

                    //接下来可以确保安装界面已经是显示状态了
                    while (!p.HasExited)
                    {
                        WindowsAPI.ShowWindow(hWnd, 0);//先要隐藏窗体
                        // The hide call repeats on every pass until a control with this class and
                        // text appears; there is no sleep between passes.
                        if (WindowsAPI.FindWindowEx(hWnd, IntPtr.Zero, (8418).ToLetter(), (8434).ToLetter()) != IntPtr.Zero)
                        {
                            break;
                        }
                    }

                    //此时界面已隐藏，等待安装通过，如果不通过，那肯定早就是异常展示了
                    while (!p.HasExited)
                    {
                        // Checked once per second while the installer process keeps running.
                        if (WindowsAPI.FindWindowEx(hWnd, IntPtr.Zero, (8472).ToLetter(), (8488).ToLetter()) != IntPtr.Zero)
                        {
                            break;
                        }

                        Thread.Sleep(1000);
                    }

                    // An installer that ended before its completion control appeared failed or was
                    // cancelled.
                    if (p.HasExited)
                    {
                        // Returning here leaves the using block, so the Process object is still
                        // disposed.
                        return false;
                    }

                    Thread.Sleep(1000);
                    // The installer is ended by force once its completion control is seen, rather
                    // than by waiting for it to exit.
                    p.Kill();
                    Thread.Sleep(1000);//有结束动作，睡个一秒，防止立马启动引起bug，已经为此解决过相同的bug了
                }

                Thread.Sleep(1000);
                flag = true;
            }
            catch (Exception ex) { flag = false; LogHelper.Error(ex, ""); }

            // False if the installer exited early or any step threw; true only after the kill and
            // the waits finish.
            return flag;
        }

        /// <summary>
        /// 卸载部分安装
        /// </summary>
        /// <param name="productCode"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool uninstallDuOS(string productCode)
        {
            // Stays false when the product's registry key is absent, so nothing is run or deleted
            // for that code.
            var flag = false;
            try
            {
                // Opens the 64-bit view explicitly so the key is read from the 64-bit part of HKLM
                // even from a 32-bit process.
                using (var localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (var key = localKey.OpenSubKey((8500).ToLetter() + productCode + (8610).ToLetter()))
                {
                    if (key != null)
                    {
                        // StartProcess waits here for the uninstall command to exit, with no
                        // timeout.
                        DuOSUtility.StartProcess((8616).ToLetter(), (8642).ToLetter() + productCode + (8652).ToLetter());
                        Thread.Sleep(1000);
                        if (Directory.Exists(DuOSClientPath.DuOS_InstallDir))
                        {
                            // Trailing backslashes are trimmed first so GetParent returns the
                            // folder above the install directory: C:\A\B\ becomes C:\A\B, whose
                            // parent C:\A is deleted with all its contents.
                            Directory.Delete(Directory.GetParent(DuOSClientPath.DuOS_InstallDir.TrimEnd('\\')).FullName, true);
                        }
                        flag = true;
                    }
                }
                // Runs whether or not the key existed, so each product code costs at least one
                // second.
                Thread.Sleep(1000);
            }
            catch (Exception ex) { flag = false; LogHelper.Error(ex, ""); }
            return flag;
        }
    }
}
