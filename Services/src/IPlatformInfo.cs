/*
 * The versions of the app and of the operating system it runs on.
 */
namespace Services
{
	public interface IPlatformInfo
	{
		string AppVersion { get; }

		string OsVersion { get; }
	}
}
