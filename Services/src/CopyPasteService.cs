/*
 * Puts plain text on the system clipboard.
 */
using Android.Content;

namespace Services
{
	public class CopyPasteService : ICopyPasteService
	{
		private readonly Context _context;

		public CopyPasteService(Context context)
		{
			_context = context;
		}

		public void Copy(string text)
		{
			// The clipboard is looked up on every copy, from the context given at construction.
			var clipboard = (ClipboardManager)_context.GetSystemService(Context.ClipboardService);
			// Setting the primary clip replaces what the clipboard held. "text" is only the clip's
			// label, not its content.
			clipboard.PrimaryClip = ClipData.NewPlainText("text", text);
		}
	}
}
