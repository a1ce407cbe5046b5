/*
 * A WebView value callback that ignores every value it receives.
 */
using Android.Webkit;

namespace Widgets.Browser.Droid
{
	public class ValueCallback : Java.Lang.Object, IValueCallback
	{
		public void OnReceiveValue(Java.Lang.Object value)
		{
		}
	}
}
