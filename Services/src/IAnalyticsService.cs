/*
 * Records an event with its parameters as key and value pairs.
 */
namespace Services
{
	public interface IAnalyticsService
	{
		void Track(string eventName, params (string Key, string Value)[] args);
	}
}
