/*
 * Answers whether the camera may be used, asking the user only when it is not yet granted.
 */
using System.Threading.Tasks;
using Android;
using Android.Content.PM;

namespace Services
{
	public class CameraPermissionService
	{
		private readonly ActivityProvider _activityProvider;

		public CameraPermissionService(ActivityProvider activityProvider)
		{
			_activityProvider = activityProvider;
		}

		public Task<bool> RequestPermissionAsync()
		{
			if (_activityProvider.Activity.CheckSelfPermission(Manifest.Permission.Camera) == Permission.Granted)
				return Task.FromResult(true);
			return _activityProvider.RequestPermissionAsync(Manifest.Permission.Camera);
		}
	}
}
