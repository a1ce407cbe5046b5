/*
 * Tracks whether the screen is on: the constructor reads the current state from the power manager,
 * then OnReceive updates WasScreenOn on screen-off and screen-on broadcasts and raises
 * WasScreenOnChanged.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;

using Debug = System.Diagnostics.Debug;

namespace Services
{
	public class ScreenBroadcastReceiver : BroadcastReceiver
	{
		public bool WasScreenOn;

		public event Action? WasScreenOnChanged;

		public ScreenBroadcastReceiver(Context context)
		{
			var powerManager = PowerManager.FromContext(context);
			// Older Android versions lack IsInteractive, so IsScreenOn is read below this level.
			if (Build.VERSION.SdkInt >= BuildVersionCodes.KitkatWatch)
				WasScreenOn = powerManager.IsInteractive;
			else
				WasScreenOn = powerManager.IsScreenOn;
		}

		public override void OnReceive(Context context, Intent intent)
		{
			// Broadcasts with any other action change nothing and raise no event.
			if (intent.Action == Intent.ActionScreenOff)
			{
				WasScreenOn = false;
				WasScreenOnChanged?.Invoke();
			}
			else if (intent.Action == Intent.ActionScreenOn)
			{
				WasScreenOn = true;
				WasScreenOnChanged?.Invoke();
			}
		}
	}
}
