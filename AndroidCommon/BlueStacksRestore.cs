/*
 * Restores an Android emulator installation under ClientPath.BluestacksRootPath and registers it
 * with Windows again. ExtractEmulator stops the emulator's services and processes, clears the
 * install root and unpacks a package archive into it. AddReg fills in a .reg template and imports
 * it. AddService recreates and starts four services, and InitApp installs the launcher APK.
 * CheckBlueStacksSetting reruns AddReg or AddService only when its matching check fails. Every
 * public method catches and logs exceptions and reports failure as false instead of throwing.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceProcess;
using System.Threading;
using Microsoft.Win32;
using SystemCommon;

namespace AndroidCommon
{
	public class BlueStacksRestore
	{
		/// <summary>
		/// Package name passed to InstallApp together with the APK path in InitApp.
		/// </summary>
		public const string LAUNCHER_PACKAGENAME = "com.renleto.pylauncher";

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool ExtractEmulator(string emulatorPackagePath)
		{
            bool finalResult = false;

            try
            {
                // Services and emulator processes are stopped before anything under the root is
                // deleted or overwritten. stopAllService handles its own exceptions, so extraction
                // goes on even if a service could not be stopped.
                stopAllService();
                BlueStacksAPI.CloseAllHDProcess(true);

                // A missing package throws here, after the services have already been stopped, and
                // the catch below turns it into a false return.
                if (!File.Exists(emulatorPackagePath))
                    throw new Exception("設定ファイルが見つかりませんでした。");

                if (!Directory.Exists(ClientPath.BluestacksRootPath))
                    Directory.CreateDirectory(ClientPath.BluestacksRootPath);

                // The user-data check runs before any deletion, so it reflects the state before
                // this call; the same result also chooses the extraction argument below.
                bool UserDataExist = checkBlueStacksUserData();
                // Subdirectories, including UserData, are removed only when Version.xml is missing
                // or the user data is incomplete. Otherwise existing directories are kept, and a
                // directory that fails to delete is skipped silently.
                if (!File.Exists(ClientPath.BluestacksVersionPath) || !UserDataExist)
                {
                    //BlueStacksのディレクトリを削除する
                    string[] directories = Directory.GetDirectories(ClientPath.BluestacksRootPath);
                    foreach (string directory in directories)
                    {
                        try
                        {
                            Directory.Delete(directory, true);
                        }
                        catch { }
                    }
                }

                //BlueStacksのルートにあるファイルを削除する
                string[] files = Directory.GetFiles(ClientPath.BluestacksRootPath);
                // Top-level files in the root are removed on every call, whichever branch ran
                // above, and each failed delete is ignored.
                foreach (string file in files)
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch { }
                }

                SevenZipUtils zipUtil = new SevenZipUtils();
                // The two cases differ only in the list argument: with intact user data
                // ExtractFiles receives the names UserData, troubleshoot and repackTech.exe,
                // otherwise it receives null.
                if (UserDataExist)
                {
                    finalResult = zipUtil.ExtractFiles(emulatorPackagePath, ClientPath.BluestacksRootPath, "UserData,troubleshoot,repackTech.exe".Split(','));
                }
                else
                {
                    finalResult = zipUtil.ExtractFiles(emulatorPackagePath, ClientPath.BluestacksRootPath, (string[])null);
                }
            }

            catch (Exception exception)
            {
                finalResult = false;
                LogHelper.Error(exception, "");
            }

            return finalResult;
		}
        
        /// <summary>
        /// REGファイルをレジストリに登録します。
        /// </summary>
        /// <returns>登録に成功したかどうか</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AddReg()
        {
            // Requires Bst64.reg in the root. modifyReg writes a filled-in copy, that copy is
            // imported, and then both files are deleted.
            try
            {
                //元のREGファイルのパス
                string regPath = ClientPath.BluestacksRootPath + @"\Bst64.reg";
                //新しいREGファイルのパス
                string newRegPath = ClientPath.BluestacksRootPath + @"\DduNtndHOj.reg";

                if (!File.Exists(regPath))
                    throw new Exception("必要な設定ファイルが見つかりません。");

                //BST64.REGの内容を書き換えて新しいBST64.REGを作る
                modifyReg(regPath, newRegPath);
                //変更されたREGを登録する
                RegistryUtility.RunReg(newRegPath);
                // Polls CheckRegistrySetting up to 10 times, 500 ms apart, so it waits at most
                // about 5 seconds. If the check never passes, the loop simply ends and the method
                // still goes on and returns true.
                for (int i = 0; i < 10; i++)
                {
                    if (RegistryUtility.CheckRegistrySetting())
                        break;
                    System.Threading.Thread.Sleep(500);
                }

                //REGファイルを削除する
                File.Delete(regPath);
                //新しく作ったREGファイルも削除する
                File.Delete(newRegPath);

                // Create64SubKey and Copy32RegTo64 are called for SOFTWARE\BlueStacks only on a
                // 64-bit OS, after the import has finished.
                if (SystemUtility.Is64BitOS())
                {
                    RegistryUtility.Create64SubKey(RegistryHive.LocalMachine, @"SOFTWARE\BlueStacks");
                    RegistryUtility.Copy32RegTo64(RegistryHive.LocalMachine, @"SOFTWARE\BlueStacks");
                }

                return true;
            }
            catch (Exception exception)
            {
                // Any exception, including a missing Bst64.reg or one rethrown from modifyReg,
                // ends here and gives false.
                LogHelper.Error(exception, "");
                return false;
            }
        }
        
        /// <summary>
        /// Reads the template and replaces five #..._VALUE# markers: the install root, the UserData
        /// path, a new random GUID and two fixed strings. The result is written to newRegPath in
        /// Shift_JIS. Because the GUID is created on each call, every registration gets a different
        /// OEM GUID value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void modifyReg(string regPath, string newRegPath)
        {
            try
            {
                //BlueStacksのProgramDataディレクトリのパス
                string programDataPath = ClientPath.BluestacksProgramDataRootPath;
                // Backslashes are doubled for .reg string values, e.g. C:\ProgramData\renleto
                // becomes C:\\ProgramData\\renleto.
                string replacedPath = ClientPath.BluestacksRootPath.Replace(@"\", @"\\");
                // The UserData path gets the same backslash doubling as the install root.
                programDataPath = programDataPath.Replace(@"\", @"\\");
                //デバイスIDを作成する
                string deviceId = Guid.NewGuid().ToString();

                // Errors here are logged and rethrown, so AddReg neither registers nor deletes
                // anything when the new file was not written.
                string regStringAll = File.ReadAllText(regPath);

                //REGファイル内の["INSTALLDIR"]の値をBST64.exeのあるパスへ置換する
                regStringAll = regStringAll.Replace(@"#INSTALLDIR_VALUE#", replacedPath);
                //REGファイル内の["DATADIR"]の値をBlueStacksのProgramDataディレクトリのパスへ置換する
                regStringAll = regStringAll.Replace(@"#DATADIR_VALUE#", programDataPath);
                //REGファイル内の["OEM.GUID"]の値をGUIDへ置換する
                regStringAll = regStringAll.Replace(@"#OEM_GUID_VALUE#", deviceId);
                //REGファイル内の["DUID.GUID"]の値を固定値へ置換する
                regStringAll = regStringAll.Replace(@"#DUID_GUID_VALUE#", "YOUR_DUID_GUID_VALUE");
                //REGファイル内の["hwid"]の値を固定値へ置換する
                regStringAll = regStringAll.Replace(@"#HWID_GUID_VALUE#", "YOUR_HWID_GUID_VALUE");

                //新しいREGファイルのパスへ出力する
                File.WriteAllText(newRegPath, regStringAll, System.Text.Encoding.GetEncoding("shift_jis"));
            }
            catch (Exception exception)
            {
                LogHelper.Error(exception, "");
                throw;
            }
        }

        /// <summary>
        /// 停止する必要のあるBlueStacksのサービスを停止し削除します。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool stopAllService()
        {
            // The sc.exe path is passed to DeleteOrStopService for each of the four services in
            // turn. The first exception returns false, and any later services are not attempted.
            try
            {
                ServiceUtility.DeleteOrStopService("BstHdAndroidSvc", ClientPath.ScExePath);
                ServiceUtility.DeleteOrStopService("BstHdDrv", ClientPath.ScExePath);
                ServiceUtility.DeleteOrStopService("BstHdLogRotatorSvc", ClientPath.ScExePath);
                ServiceUtility.DeleteOrStopService("BlueStacksDriverSearch", ClientPath.ScExePath);
                return true;
            }
            catch (Exception exception)
            { 
                LogHelper.Error(exception, "");
                return false;
            }
        }

        /// <summary>
        /// BlueStacksのサービスを追加します。
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AddService()
        {
            try
            {
                // Each service reaches DeleteOrStopService twice: once through stopAllService with
                // the sc.exe path and once below with an empty string. This happens before any
                // service is added again.
                stopAllService();
                BlueStacksAPI.CloseAllHDProcess(false);
                ServiceUtility.DeleteOrStopService("BstHdAndroidSvc", "");
                ServiceUtility.DeleteOrStopService("BstHdDrv", "");
                ServiceUtility.DeleteOrStopService("BstHdLogRotatorSvc", "");
                ServiceUtility.DeleteOrStopService("BlueStacksDriverSearch", "");

                // Only the driver-search service depends on the OS bitness; it uses
                // BlueStacksDriverSearch.exe on 32-bit and BlueStacksDriverSearch64.exe on 64-bit.
                if (!SystemUtility.Is64BitOS())
                {
                    ServiceUtility.AddService("BlueStacksDriverSearch", @"""" + ClientPath.BluestacksRootPath + @"\Andy\BlueStacksDriverSearch.exe""");
                }
                else
                {
                    ServiceUtility.AddService("BlueStacksDriverSearch", @"""" + ClientPath.BluestacksRootPath + @"\Andy\BlueStacksDriverSearch64.exe""");
                }
                // Each executable path is wrapped in quotes so that a root path with spaces stays
                // one argument. For BstHdAndroidSvc the --svc switch follows the closing quote.
                ServiceUtility.AddService("BstHdLogRotatorSvc", "\"" + ClientPath.BluestacksRootPath + "\\Andy\\BstkLogrotator.exe\"");
                ServiceUtility.AddService("BstHdDrv", "\"" + ClientPath.BluestacksRootPath + "\\Andy\\BstkDrv.sys\"");
                ServiceUtility.AddService("BstHdAndroidSvc", "\"" + ClientPath.BluestacksRootPath + "\\Andy\\BstkSVC.exe\" --svc");

                // added the registry setting to indicate if the service was stopped without error i.e. during shutdown or not.
                setServiceStoppedGracefully();

                // The ServiceStoppedGracefully flag is written before any service starts. Services
                // start in this order: driver search, log rotator, driver, then the Android
                // service. An exception skips the remaining starts and returns false.
                ServiceUtility.StartService("BlueStacksDriverSearch");
                ServiceUtility.StartService("BstHdLogRotatorSvc");
                ServiceUtility.StartService("BstHdDrv");
                ServiceUtility.StartService("BstHdAndroidSvc");
                return true;
            }
            catch (Exception exception)
            {
                LogHelper.Error(exception, "");
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void setServiceStoppedGracefully()
        {
            try
            {
                // OpenSubKey returns null when the key does not exist; SetValue then throws, the
                // exception is logged, and the 32-bit view write below is skipped. Otherwise the
                // value 1 is written both here and through Set32BitRegistryKeyValue.
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\BlueStacks", true);
                regKey.SetValue("ServiceStoppedGracefully", 1);
                regKey.Close();

                RegistryUtility.Set32BitRegistryKeyValue(RegistryHive.LocalMachine, @"SOFTWARE\BlueStacks", "ServiceStoppedGracefully", 1);
            }
            catch (Exception exception)
            {
                LogHelper.Error(exception, "");
            }
        }

        /// <summary>
        /// BlueStacksの設定がREG及びServiceにて登録されているか確認し、設定されていなければ登録する
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckBlueStacksSetting()
        {
            try
            {
                // The registry check and the service check are independent of each other. The
                // return values of AddReg and AddService are ignored, so this method returns true
                // even when a re-registration failed.
                if (!RegistryUtility.CheckRegistrySetting())
                {
                    AddReg();
                }

                if (!ServiceUtility.CheckServiceSetting())
                {
                    AddService();
                }
                return true;
            }
            catch (Exception exception)
            {
                LogHelper.Error(exception, "");
                return false;
            }
        }
        /// <summary>
        /// 専用アプリのインストールを行います
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool InitApp()
        {
            bool retVal;

            try
            {
                // 専用アプリのパス
                string appPackagePath = ClientPath.BluestacksRootPath + @"\renleto_small.apk";

                // The install is tried at most twice, with 2 seconds between attempts.
                retVal = BlueStacksAPI.InstallApp(appPackagePath, BlueStacksRestore.LAUNCHER_PACKAGENAME);
                if (!retVal)
                {
                    System.Threading.Thread.Sleep(2000);
                    retVal = BlueStacksAPI.InstallApp(appPackagePath, BlueStacksRestore.LAUNCHER_PACKAGENAME);
                }

                // インストールしたらAPKファイルを削除する
                if (retVal)
                {
                    // The APK is deleted only after a successful install, so after a failure the
                    // file is still there for a later call.
                    File.Delete(appPackagePath);
                }
            }

            catch (Exception exception)
            {
                LogHelper.Error(exception, "");
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// BlueStacksの動作に最低限必要なファイルがあるかどうかをチェックします
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool checkBlueStacksUserData()
        {
            //戻り値
            bool retVal = false;

            try
            {
                //UserDataディレクトリが存在するかどうかをチェック
                if (Directory.Exists(ClientPath.BluestacksProgramDataRootPath))
                {
                    //ドライバが正常に動作するための必要なフォルダがあるかどうか
                    string[] driverDirs = Directory.GetDirectories(ClientPath.BluestacksProgramDataRootPath);
                    // Returns true only when UserData exists, has Sound, .android and sdcard
                    // subdirectories, and Applist.db exists in the root. The match works because
                    // GetDirectories returns full paths that start with the given path, and
                    // Contains compares them case-sensitively.
                    if (driverDirs.Contains(Path.Combine(ClientPath.BluestacksProgramDataRootPath, "Sound")) &&
                       driverDirs.Contains(Path.Combine(ClientPath.BluestacksProgramDataRootPath, ".android")) &&
                       driverDirs.Contains(Path.Combine(ClientPath.BluestacksProgramDataRootPath, "sdcard")) &&
                       File.Exists(ClientPath.BluestacksApplistPath))
                    {
                        retVal = true;
                    }
                }
            }

            catch (Exception exception)
            {
                LogHelper.Error(exception, "");
                retVal = false;
            }

            return retVal;
        }
    }
}
