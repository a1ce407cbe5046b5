/*
 * Holds the activity now in front, and asks it for permissions: the answer arrives through
 * OnRequestPermissionsResult, which the app subscribes to the activities' results.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;

namespace Services
{
	public class ActivityProvider
	{
		private readonly Dictionary<int, TaskCompletionSource<bool>> _requests = new Dictionary<int, TaskCompletionSource<bool>>();
		private int _nextRequestCode = 1;

		public Activity Activity { get; set; }

		public Task<bool> RequestPermissionAsync(string permission)
		{
			var request = new TaskCompletionSource<bool>();
			var requestCode = _nextRequestCode++;
			_requests[requestCode] = request;
			Activity.RequestPermissions(new[] { permission }, requestCode);
			return request.Task;
		}

		public void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
		{
			if (_requests.Remove(requestCode, out var request))
			{
				request.TrySetResult(grantResults.Length > 0 && grantResults.All(it => it == Permission.Granted));
			}
		}
	}
}
