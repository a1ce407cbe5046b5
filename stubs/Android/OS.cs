/*
 * Stand-in for Android.OS: Bundle, Build, PowerManager and Message, as the app reads them.
 */
using System;
using System.Collections.Generic;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        public Dictionary<string, string?> Values { get; } = new Dictionary<string, string?>();

        public void PutString(string key, string? value) => Values[key] = value;
    }

    public enum BuildVersionCodes
    {
        Kitkat = 19,
        KitkatWatch = 20,
        Lollipop = 21,
        Q = 29,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at Android 10 (API 29) whatever the host; on a device this reports the
            /// installed version.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
            public static string Release => "10";
        }
    }

    public class PowerManager : Java.Lang.Object
    {
        public static PowerManager FromContext(Android.Content.Context context) => new PowerManager();

        public bool IsInteractive => Android.Host.AndroidHost.ScreenOn;

        public bool IsScreenOn => IsInteractive;
    }

    public class Message : Java.Lang.Object
    {
        public Java.Lang.Object? Obj { get; set; }

        public Action? Target { get; set; }

        public void SendToTarget() => Target?.Invoke();
    }
}
