/*
 * Pairs a feature name with its implied value, both set by the constructor, and prints them as one
 * labelled line.
 */
namespace AndroidCommon.Model
{
	public class ImpliedFeature
	{
		public ImpliedFeature(string feature, string implied)
		{
			this.Feature = feature;
			this.Implied = implied;
		}

		public string Feature { get; set; }

		public string Implied { get; set; }

		public override string ToString()
		{
			return $"Feature: {this.Feature} Implied: {this.Implied}";
		}
	}
}
