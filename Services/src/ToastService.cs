/*
 * Shows messages as short toasts.
 */
using Android.Content;
using Android.Widget;

namespace Services
{
	public class ToastService : IToastService
	{
		private readonly Context _context;

		public ToastService(Context context)
		{
			_context = context;
		}

		public void Show(string message)
		{
			// Show returns at once, and the message stays on screen for the short toast duration.
			Toast.MakeText(_context, message, ToastLength.Short).Show();
		}
	}
}
