/*
 * Opens the system's settings page of this app, where a refused permission can be granted.
 */
namespace Services
{
	public interface ISystemActionsService
	{
		void OpenAppSettings();
	}
}
