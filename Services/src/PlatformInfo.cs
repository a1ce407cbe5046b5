/*
 * The app's version, given or else read from its package, and the Android version.
 */
using Android.Content;
using Android.OS;

namespace Services
{
	public class PlatformInfo : IPlatformInfo
	{
		public string AppVersion { get; }

		public string OsVersion => $"Android {Build.VERSION.Release}";

		public PlatformInfo(string appVersion, Context context)
		{
			AppVersion = appVersion ?? context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
		}
	}
}
