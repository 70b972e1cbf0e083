/*
 * Holds the static filesystem paths used by the emulator code. The emulator paths are built from
 * BluestacksRootPath, and the sc.exe and regedt32 paths from the Windows system folder.
 */
using System;
using System.Runtime.CompilerServices;
using SystemCommon;

namespace AndroidCommon
{
	public class ClientPath
	{
        // ベースディレクトリ、プログラムファイル関連
        //BlueStacksのインストール先のPath
        public static string BluestacksRootPath = @"C:\ProgramData\renleto";
        //BlueStacksのUserData相当のPath
        public static string BluestacksProgramDataRootPath = BluestacksRootPath + @"\UserData";
        //ExeやDllの入っているSystemディレクトリのPath
        public static readonly string SystemRootPath = Environment.GetFolderPath(Environment.SpecialFolder.System);
        //regedt32のパス
        public static readonly string Regedt32ExePath = SystemRootPath + @"\regedt32.exe";
        //sc.exeのパス
        public static readonly string ScExePath = SystemRootPath + @"\sc.exe";

        //BluestacksのVersionファイルのパス
        public static string BluestacksVersionPath = BluestacksRootPath + @"\Version.xml";
        //BlueStacks終了に使用するexeのPath
        public static string BluestacksQuitPath = BluestacksRootPath + @"\RLGQuit.exe";
        //BlueStacksのHandler.exeのパス
        public static string BluestacksApkHandlerPath = BluestacksRootPath + @"\Andy\HD-ApkHandler.exe";
        //BlueStacksのFrontend.exeのパス
        public static string BluestacksFrontendPath = BluestacksRootPath + @"\Andy\HD-Frontend.exe";
        //BlueStacksのAgent.exeのパス
        public static string BluestacksAgentPath = BluestacksRootPath + @"\Andy\HD-Agent.exe";
        //BlueStacksのRunApp.exeのパス
        public static string BluestacksRunAppPath = BluestacksRootPath + @"\Andy\HD-RunApp.exe";
        //専用アプリのデータベースのある場所
        public static string BluestacksApplistPath = BluestacksRootPath + @"\Applist.db";

		/// <summary>
		/// All members are static, so the empty instance constructor sets nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClientPath()
		{
		}
	}
}
