/*
 * Puts text on the clipboard.
 */
namespace Services
{
	public interface ICopyPasteService
	{
		void Copy(string text);
	}
}
