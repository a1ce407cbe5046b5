/*
 * Keeps string values under keys across starts of the app.
 */
namespace Services
{
	public interface IStorage
	{
		string LoadString(string key, string defaultValue);

		void SaveString(string key, string value);
	}
}
