using System.Diagnostics;

namespace AndroidCommon
{
	public class ProcessUtility
	{
		/// <summary>
		/// Any failure, such as a missing file, is swallowed, so callers get no error signal; with
		/// waitExit the call blocks until the child ends. Its output is read and dropped while it
		/// waits, so a full pipe never stalls it.
		/// </summary>
		public static void StartProcess(string path, string args, bool waitExit, ProcessWindowStyle style = ProcessWindowStyle.Normal)
		{
			try
			{
				using (Process process = new Process())
				{
					process.StartInfo.FileName = path;
					if (args != null)
					{
						process.StartInfo.Arguments = args;
					}
					process.StartInfo.WindowStyle = style;
					// Must stay false, because stream redirection is only permitted without the
					// shell.
					process.StartInfo.UseShellExecute = false;
					process.StartInfo.RedirectStandardInput = true;
					process.StartInfo.RedirectStandardOutput = true;
					process.StartInfo.RedirectStandardError = true;
					process.StartInfo.CreateNoWindow = true;
					process.StartInfo.Verb = "runas";
					process.Start();
					if (waitExit)
					{
						process.BeginOutputReadLine();
						process.BeginErrorReadLine();
						process.WaitForExit();
					}
				}
			}
			catch
			{
			}
		}
	}
}
