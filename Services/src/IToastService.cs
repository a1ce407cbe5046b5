/*
 * Shows a short message over the app.
 */
namespace Services
{
	public interface IToastService
	{
		void Show(string message);
	}
}
