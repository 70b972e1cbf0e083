using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using AndroidCommon.Model;
using SystemCommon;

namespace AndroidCommon
{
	/// <summary>
	/// Reads an APK's manifest through the Android Asset Packaging Tool ("aapt dump badging"):
	/// aapt.exe beside the program when it is there, else aapt on the PATH.
	/// </summary>
	public class ApkUtility
	{
		public static string AaptPath
		{
			get
			{
				var local = Path.Combine(CommonBaseHelper.AppDirectory, "aapt.exe");
				return File.Exists(local) ? local : "aapt";
			}
		}

		/// <summary>
		/// Label (the default-locale application-label line, else the application line), package
		/// name and launchable activity of the APK; throws when aapt cannot read it.
		/// </summary>
		public static ApkInfo GetApkInfo(string apkPath)
		{
			var info = new ApkInfo();
			foreach (var line in DumpBadging(apkPath).Split('\n'))
			{
				if (line.StartsWith("package:"))
				{
					info.PackageName = Value(line, "name");
				}
				else if (line.StartsWith("application-label:"))
				{
					info.ApplicationLabel = line.Substring("application-label:".Length).Trim().Trim('\'');
				}
				else if (line.StartsWith("application:") && string.IsNullOrEmpty(info.ApplicationLabel))
				{
					info.ApplicationLabel = Value(line, "label");
				}
				else if (line.StartsWith("launchable-activity:"))
				{
					info.LaunchableActivity = Value(line, "name");
				}
				else if (line.Trim().StartsWith("uses-implied-feature:"))
				{
					info.ImpliedFeatures.Add(new ImpliedFeature(Value(line, "name"), Value(line, "reason")));
				}
			}
			if (string.IsNullOrEmpty(info.PackageName))
			{
				throw new InvalidDataException("No package in " + apkPath);
			}
			return info;
		}

		private static string Value(string line, string key)
		{
			var match = Regex.Match(line, @"\b" + key + @"='([^']*)'");
			return match.Success ? match.Groups[1].Value : "";
		}

		private static string DumpBadging(string apkPath)
		{
			var start = new ProcessStartInfo(AaptPath, "dump badging \"" + apkPath + "\"")
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				CreateNoWindow = true,
				StandardOutputEncoding = Encoding.UTF8
			};
			using (var process = Process.Start(start))
			{
				var error = process.StandardError.ReadToEndAsync();
				var output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				if (process.ExitCode != 0)
				{
					throw new InvalidDataException("aapt: " + error.Result);
				}
				return output.Replace("\r", "");
			}
		}
	}
}
