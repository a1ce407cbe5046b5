/*
 * Keeps the activity that was created last, for services that start other screens from it.
 */
using Android.App;
using Android.OS;

namespace Services
{
	public class AndroidActivityService
	{
		public static AndroidActivityService Instance { get; } = new AndroidActivityService();

		public Activity CurrentActivity { get; private set; }

		public void OnCreate(Activity activity, Bundle savedInstanceState)
		{
			CurrentActivity = activity;
		}
	}
}
