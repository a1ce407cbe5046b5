/*
 * Stand-in for Android.Content, Android.Content.PM, Android.Content.Res, Android.Net and
 * Android.Provider: contexts, intents, broadcast receivers, the clipboard and resources. A context
 * hands activities and other apps' intents to the host; the clipboard writes a line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.Host;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string PrintService = "print";
        public const string ClipboardService = "clipboard";
        public const string WindowService = "window";

        private static readonly Resources SharedResources = new Resources();

        public virtual Resources Resources => SharedResources;
        public virtual Context ApplicationContext => AndroidHost.Application;
        public AssetManager Assets { get; } = new AssetManager();
        public Java.IO.File CacheDir => new Java.IO.File(Path.GetTempPath());
        public string PackageName => AndroidHost.Package.Name;
        public PackageManager PackageManager { get; } = new PackageManager();

        /// <summary>
        /// The configuration is ignored and a plain new Context is returned. On Android the new
        /// context's resources reflect the given configuration.
        /// </summary>
        public Context CreateConfigurationContext(Configuration configuration) => new Context();

        public virtual void StartActivity(Intent intent) => AndroidHost.StartActivity(intent);

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        /// <summary>
        /// Each call builds a new manager object, whereas Android caches one service instance per
        /// context. Unknown names give null, as on Android.
        /// </summary>
        public Java.Lang.Object? GetSystemService(string name) => name switch
        {
            InputMethodService => new Views.InputMethods.InputMethodManager(),
            PrintService => new Print.PrintManager(),
            ClipboardService => new ClipboardManager(),
            WindowService => new Views.WindowManagerImpl(),
            _ => null,
        };
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
        NoAnimation = 0x10000,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionScreenOff = "android.intent.action.SCREEN_OFF";
        public const string ActionScreenOn = "android.intent.action.SCREEN_ON";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";

        private readonly Dictionary<string, string> _extras = new Dictionary<string, string>();

        /// <summary>
        /// The context is ignored and only the type is kept. Android uses the context's package to
        /// build the component name.
        /// </summary>
        public Intent(Context context, Type type)
        {
            Component = type;
        }

        public Intent(string action, Net.Uri? uri = null)
        {
            Action = action;
            Data = uri;
        }

        public Type? Component { get; }
        public string? Action { get; set; }
        public Net.Uri? Data { get; set; }
        public ActivityFlags Flags { get; private set; }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags) => SetFlags(Flags | flags);

        public Intent PutExtra(string name, string value)
        {
            _extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, string[] value) => PutExtra(name, string.Join(",", value));

        public override string ToString() =>
            string.Join(" ", new[] { Action, Data?.ToString() }.Concat(_extras.Select(e => $"{e.Key.Split('.').Last()}={e.Value.Replace("\n", "\\n")}")).Where(s => s != null));
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class ClipData : Java.Lang.Object
    {
        private ClipData(string text)
        {
            Text = text;
        }

        public string Text { get; }

        /// <summary>
        /// The label is discarded. Android keeps it in the clip's description.
        /// </summary>
        public static ClipData NewPlainText(string label, string text) => new ClipData(text);
    }

    public class ClipboardManager : Java.Lang.Object
    {
        private static ClipData? _primaryClip;

        public ClipData? PrimaryClip
        {
            get => _primaryClip;
            set
            {
                _primaryClip = value;
                AndroidHost.Log($"[clipboard] {value?.Text}");
            }
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Granted = 0,
        Denied = -1,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Portrait = 1,
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string? VersionName { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, int flags) => new PackageInfo { VersionName = AndroidHost.Package.Version };
    }
}

namespace Android.Content.Res
{
    public class Configuration : Java.Lang.Object
    {
        public float FontScale { get; set; } = 1;
    }

    public class Resources : Java.Lang.Object
    {
        public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics { Density = AndroidHost.Density };
        public Configuration Configuration { get; } = new Configuration();
    }

    public class AssetManager : Java.Lang.Object
    {
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Assets", fileName));
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string _text;

        private Uri(string text)
        {
            _text = text;
        }

        public static Uri Parse(string text) => new Uri(text);

        public static Uri FromParts(string scheme, string ssp, string? fragment) => new Uri($"{scheme}:{ssp}{(fragment == null ? "" : "#" + fragment)}");

        public override string ToString() => _text;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
    }
}
