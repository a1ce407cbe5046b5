/*
 * Opens this app's page in the system settings, where its permissions are changed.
 */
using Android.Content;
using Android.Provider;

namespace Services
{
	public class SystemActionsService : ISystemActionsService
	{
		private readonly AndroidActivityService _activityService;

		public SystemActionsService(AndroidActivityService activityService)
		{
			_activityService = activityService;
		}

		public void OpenAppSettings()
		{
			var activity = _activityService.CurrentActivity;
			var intent = new Intent(Settings.ActionApplicationDetailsSettings, Android.Net.Uri.FromParts("package", activity.PackageName, null));
			activity.StartActivity(intent);
		}
	}
}
