/*
 * Holds basic app details as plain string properties; each starts null until it is assigned.
 */
namespace AndroidCommon.Model
{
	public class ApkSimpleInfo
	{
		public string img { get; set; }

		public string name { get; set; }

		public string system { get; set; }

		public string package { get; set; }

		public string appstore { get; set; }

		public string activity { get; set; }

		public string version { get; set; }
	}
}
