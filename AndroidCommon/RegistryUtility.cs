/*
 * Works with the Windows registry through explicit 32-bit and 64-bit views, and imports .reg files
 * by running the registry editor silently. It also checks that an install-directory value and a
 * driver service's ImagePath match the paths the client expects. The write helpers swallow every
 * error, so callers cannot tell whether a write took effect.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;
using SystemCommon;
using SystemUtility;

namespace AndroidCommon
{
	public class RegistryUtility
	{
		public static bool RunReg(string path)
		{
			bool result;
			try
			{
				// The /s switch imports without prompting, and the quotes keep a path with spaces
				// as one argument.
				ProcessUtility.StartProcess(ClientPath.Regedt32ExePath, " /s \"" + path + "\"", true, ProcessWindowStyle.Normal);
				result = true;
			}
			catch (Exception ex)
			{
				LogHelper.Error(ex, "");
				result = false;
			}
			return result;
		}

		public static void Create64SubKey(RegistryHive rh, string subKey)
		{
			try
			{
				using (RegistryKey registryKey = RegistryKey.OpenBaseKey(rh, RegistryView.Registry64))
				{
					registryKey.CreateSubKey(subKey);
				}
			}
			catch
			{
			}
		}

		public static void Set64RegValue(RegistryHive rh, string subKey, string valName, object val)
		{
			try
			{
				using (RegistryKey registryKey = RegistryKey.OpenBaseKey(rh, RegistryView.Registry64))
				{
					// OpenSubKey returns null for a missing subkey, so the write then throws and
					// is dropped; the key must exist first.
					using (RegistryKey registryKey2 = registryKey.OpenSubKey(subKey, true))
					{
						registryKey2.SetValue(valName, val);
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Copies this key's values into the same path in the 64-bit view, then walks each subkey
		/// depth-first. Each 64-bit child is created before the recursion so that Set64RegValue has
		/// a key to open. For example, with subKey A and child B, A's values are copied, then A\B
		/// is created, then A\B is copied. If a key can't be read, the rest of that key's values
		/// and children are skipped.
		/// </summary>
		public static void Copy32RegTo64(RegistryHive rh, string subKey)
		{
			try
			{
				using (RegistryKey registryKey = RegistryKey.OpenBaseKey(rh, RegistryView.Registry32))
				{
					using (RegistryKey registryKey2 = registryKey.OpenSubKey(subKey))
					{
						string[] valueNames = registryKey2.GetValueNames();
						if (valueNames.Length > 0)
						{
							for (int i = 0; i < valueNames.Length; i++)
							{
								object value = registryKey2.GetValue(valueNames[i]);
								RegistryUtility.Set64RegValue(rh, subKey, valueNames[i], value);
							}
						}
						string[] subKeyNames = registryKey2.GetSubKeyNames();
						if (subKeyNames.Length > 0)
						{
							for (int j = 0; j < subKeyNames.Length; j++)
							{
								string childKey = subKey + "\\" + subKeyNames[j];
								RegistryUtility.Create64SubKey(rh, childKey);
								RegistryUtility.Copy32RegTo64(rh, childKey);
							}
						}
					}
				}
			}
			catch
			{
			}
		}

		public static void Set32BitRegistryKeyValue(RegistryHive rh, string subKeyName, string valueName, object value)
		{
			try
			{
				RegistryKey registryKey = RegistryKey.OpenBaseKey(rh, RegistryView.Registry32);
				registryKey = registryKey.OpenSubKey(subKeyName, true);
				registryKey.SetValue(valueName, value);
				registryKey.Close();
			}
			catch
			{
			}
		}

		public static bool CheckRegistrySetting()
		{
			bool result;
			try
			{
				// Registry.LocalMachine uses the process's own view. A missing key or value makes
				// ToString throw, which is logged and gives false.
				RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\BlueStacks_nxt", true);
				string installDir = registryKey.GetValue("BstkInstallDir").ToString();
				if (installDir == ClientPath.BluestacksRootPath)
				{
					if (!SystemUtility.Is64BitOS())
					{
						result = true;
					}
					else
					{
						// On a 64-bit OS, the Wow6432Node copy must hold the same directory as
						// well, so true needs both views to match.
						RegistryKey registryKey2 = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\BlueStacks_nxt", true);
						installDir = registryKey2.GetValue("BstkInstallDir").ToString();
						result = installDir == ClientPath.BluestacksRootPath;
					}
				}
				else
				{
					result = false;
				}
			}
			catch (Exception ex)
			{
				LogHelper.Error(ex, "");
				result = false;
			}
			return result;
		}

		public static bool IsEmulatorServiceSettingRight()
		{
			bool result;
			try
			{
				RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Services\\BstkDrv", true);
				string imagePath = registryKey.GetValue("ImagePath").ToString();
				// The expected value is AppDirectory and BluestacksRootPath joined with
				// \BstkDrv.sys, with the whole path in double quotes. string.Equals compares
				// ordinally, so a difference in case or quoting fails.
				string expectedPath = "\"" + CommonBaseHelper.AppDirectory + ClientPath.BluestacksRootPath + "\\BstkDrv.sys\"";
				result = string.Equals(expectedPath, imagePath);
			}
			catch (Exception ex)
			{
				LogHelper.Error(ex, "");
				result = false;
			}
			return result;
		}
	}
}
