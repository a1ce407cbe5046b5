/*
 * Hosts one root widget view, receiving it through the static NextRoot set by MyApp.StartActivity
 * and then reporting itself through SetCurrentActivityAction. The Back key fires the root widget's
 * close callback instead of the default back behaviour, and permission results are rebroadcast on
 * a static event.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.OS;
using Android.Runtime;
using Widgets.Droid;

namespace BraleNia
{
    [Activity(Label = "BraleNia...", HardwareAccelerated = true, ConfigurationChanges = ConfigChanges.Orientation, WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class RootWidgetViewActivity : Activity
    {
        /// <summary>
        /// Handed over by MyApp before this activity is launched; OnCreate consumes it and clears
        /// it.
        /// </summary>
        internal static View NextRoot;
        internal static Action<Activity> SetCurrentActivityAction;

        internal View _root;

        public static event Action<int, string[], Permission[]> OnRequestPermissionsResultEvent;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                this.Window.AddFlags(WindowManagerFlags.HardwareAccelerated);
            }
            catch (Exception)
            { }

            SetTheme(Android.Resource.Style.ThemeDeviceDefaultNoActionBar);

            base.OnCreate(savedInstanceState);

            _root = NextRoot;
            // Cleared so that a later creation does not reuse the same view.
            NextRoot = null;

            // Without a pending root view, this activity launches StartUpActivity and skips
            // content setup and the callback.
            if (_root == null)
            {
                StartActivity(typeof(StartUpActivity));
                return;
            }

            SetContentView(_root);

            SetCurrentActivityAction?.Invoke(this);
        }

        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                if (_root is RootWidgetView rootWidgetView)
                {
                    // Only a RootWidgetView root gets the close callback; Back is consumed either
                    // way.
                    rootWidgetView.Widget.CloseCallback.Fire();
                }
                return true;
            }

            return base.OnKeyDown(keyCode, e);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Subscribers are notified before the base implementation runs.
            OnRequestPermissionsResultEvent?.Invoke(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
