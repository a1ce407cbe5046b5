/*
 * Hands a URL or a mail to the apps that handle them.
 */
using Android.Content;

namespace Services
{
	public class ExternalAppService
	{
		private readonly Context _context;

		public ExternalAppService(Context context)
		{
			_context = context;
		}

		public void OpenUrl(string url)
		{
			var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
			// NewTask is required when the context is not an activity. Without it, starting an
			// activity from such a context throws.
			_context.StartActivity(intent.AddFlags(ActivityFlags.NewTask));
		}

		public void SendEmail(string address, string subject, string body)
		{
			// A mailto: URI with no address limits the handlers to mail apps. The recipient goes
			// in ExtraEmail as an array, which that extra expects.
			var intent = new Intent(Intent.ActionSendto, Android.Net.Uri.Parse("mailto:"));
			intent.PutExtra(Intent.ExtraEmail, new[] { address });
			intent.PutExtra(Intent.ExtraSubject, subject);
			intent.PutExtra(Intent.ExtraText, body);
			_context.StartActivity(intent.AddFlags(ActivityFlags.NewTask));
		}
	}
}
