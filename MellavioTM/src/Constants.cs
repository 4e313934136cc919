using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Mellavio.TM
{
	public static class Constants
	{
		public static readonly string DB_FILE_NAME = "mellavio.db3";
		public const bool DEBUG = false;
		public const bool AUTO_COMPLETE_CREDENTIALS = false;

		public static string AppVersion
		{
			get
			{
				// Shows the platform version and build, e.g. "v.1.4 (27)".
				return "v." + VersionTracking.CurrentVersion + " (" + VersionTracking.CurrentBuild + ")";
			}
		}

		/// <summary>
		/// Both base URLs end in '?', so BuildUrl and the full-URL callers append query pairs
		/// directly.
		/// </summary>
		private const string BaseURLDev = "https://devmobile.toolserver.example/MagicXPI/MgWebRequester.dll?";

		private const string BaseURLProd = "https://mobile.toolserver.example/MagicXPI/MgWebRequester.dll?";

		public static TargetServer TargetServer
		{
			get
			{
				// Stored as its int value. With no saved preference this reads as Production.
				return (TargetServer)Preferences.Get(nameof(TargetServer), (int)TargetServer.Production);
			}
			set
			{
				Preferences.Set(nameof(TargetServer), (int)value);
			}
		}

		public static string BaseURL
		{
			get
			{
				// Only Production and Development map to a URL. Any other stored value throws
				// here, and so does every URL built from it.
				// MELLAVIO_PROD_URL and MELLAVIO_DEV_URL, when set, replace the two base URLs, so that
				// the app can reach the tool server stand-in on this machine.
				if(TargetServer == TargetServer.Production)
				{
					return Environment.GetEnvironmentVariable("MELLAVIO_PROD_URL") ?? BaseURLProd;
				} else if (TargetServer == TargetServer.Development)
                {
					return Environment.GetEnvironmentVariable("MELLAVIO_DEV_URL") ?? BaseURLDev;
				} else
                {
					throw new NotImplementedException();
                }
			}
		}

		public static bool UseDevServer
		{
			get
			{
				return Preferences.Get(nameof(UseDevServer), false);
			}
			set
			{
				Preferences.Set(nameof(UseDevServer), value);
			}
		}

		public static readonly string MellavioDateFormat = "MM/dd/yyyy";

		public static class Colors
		{
			public static readonly Color Primary = Color.FromHex("#2d6fb7");
			public static readonly Color Accent = Color.FromHex("#93bfe6");
			public static readonly Color Error = Color.FromHex("#ff3c00");
			public static readonly Color SelectedBackground = Color.FromHex("#e6e6e6");
		}

	}
}
