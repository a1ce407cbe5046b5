/*
 * Registers BrowserWidgetView with the view factory as the Android view it builds for
 * BrowserWidget models.
 */
using Widgets.Droid;

namespace Widgets.Browser.Droid
{
	public class BrowserWidgetModule
	{
		public static void Register(ViewFactory viewFactory)
		{
			viewFactory.RegisterView<BrowserWidget, BrowserWidgetView>(vf => new BrowserWidgetView(vf));
		}
	}
}
