/*
 * Stand-in for Android.App, Android.Manifest and Android.Resource: activities and their attribute. An activity's
 * content sits in a decor view the size of the screen; Finish takes the activity away, and the run
 * ends when none is left.
 */
using System;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string Internet = "android.permission.INTERNET";
        }
    }

    public static class Resource
    {
        public static class Style
        {
            public const int ThemeDeviceDefaultNoActionBar = 16974121;
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string? Label { get; set; }
        public bool MainLauncher { get; set; }
        public bool HardwareAccelerated { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    public class Activity : Context
    {
        internal readonly FrameLayout Decor;

        public Activity()
        {
            Decor = new FrameLayout(this);
            Decor.SetSize(AndroidHost.ScreenWidth, AndroidHost.ScreenHeight);
        }

        public Intent? Intent { get; internal set; }
        public Window Window { get; } = new Window();
        public bool IsFinishing { get; private set; }

        internal void Create()
        {
            Decor.SetAttached(true);
            OnCreate(null);
        }

        protected virtual void OnCreate(Bundle? savedInstanceState)
        {
        }

        public void SetContentView(View view)
        {
            Decor.RemoveAllViews();
            Decor.AddView(view);
        }

        /// <summary>
        /// Accepts any feature at any time and returns true. Android instead throws once content
        /// has been added.
        /// </summary>
        public bool RequestWindowFeature(WindowFeatures feature) => true;

        /// <summary>
        /// Ignores the theme, whereas Android applies the style resource to the activity.
        /// </summary>
        public void SetTheme(int resId)
        {
        }

        public void OverridePendingTransition(int enterAnim, int exitAnim)
        {
        }

        public virtual void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            Decor.RemoveAllViews();
            Decor.SetAttached(false);
            AndroidHost.Finished(this);
        }

        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode != Keycode.Back)
                return false;
            Finish();
            return true;
        }

        public Permission CheckSelfPermission(string permission) =>
            AndroidHost.GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;

        public void RequestPermissions(string[] permissions, int requestCode) => AndroidHost.RequestPermissions(this, permissions, requestCode);

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}
