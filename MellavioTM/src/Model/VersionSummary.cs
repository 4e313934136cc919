/*
 * Model for the server's build summary, with the latest and minimum builds for each platform, plus
 * checks that compare the running build against them. Both checks pick the iOS numbers on iOS and
 * the Android numbers on any other platform, and both treat a missing summary as passing.
 */
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Mellavio.TM.Model
{
	public class VersionSummary
	{
		[JsonProperty("application")]
		public string Application { get; set; }

		[JsonProperty("ios_latest_build")]
		public int IosLatestBuild { get; set; }

		[JsonProperty("ios_build_cutoff")]
		public int IosBuildCutoff { get; set; }

		[JsonProperty("ios_store_url")]
		public string IosStoreUrl { get; set; }

		[JsonProperty("android_latest_build")]
		public int AndroidLatestBuild { get; set; }

		[JsonProperty("android_build_cutoff")]
		public int AndroidBuildCutoff { get; set; }

		[JsonProperty("android_store_url")]
		public string AndroidStoreUrl { get; set; }

		[JsonProperty("notes")]
		public string Notes { get; set; }
	}

	public static class VersionSummaryExtensions
    {
		public static bool IsAppUsable(this VersionSummary vs)
        {
			if (vs == null) return true;

			// CurrentBuild must be an integer string, or int.Parse throws.
			int currentBuild = int.Parse(VersionTracking.CurrentBuild);

			int cutoff = (Device.RuntimePlatform == Device.iOS ? vs.IosBuildCutoff : vs.AndroidBuildCutoff);

			// For example, build 40 with a cutoff of 42 is not usable, while 42 or higher is.
			return currentBuild >= cutoff;
        }

		public static bool IsNewestVersion(this VersionSummary vs)
        {
			if (vs == null) return true;

			int currentBuild = int.Parse(VersionTracking.CurrentBuild);

			int latest = (Device.RuntimePlatform == Device.iOS ? vs.IosLatestBuild : vs.AndroidLatestBuild);

			return currentBuild >= latest;
		}
	}
}
