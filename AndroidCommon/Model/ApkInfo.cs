using System.Collections.Generic;

namespace AndroidCommon.Model
{
	/// <summary>
	/// What an APK declares: its label, package name and launchable activity, and the features its
	/// manifest implies, as ApkUtility reads them.
	/// </summary>
	public class ApkInfo
	{
		public string ApplicationLabel { get; set; }

		public string PackageName { get; set; }

		public string LaunchableActivity { get; set; }

		public List<ImpliedFeature> ImpliedFeatures { get; set; } = new List<ImpliedFeature>();
	}
}
