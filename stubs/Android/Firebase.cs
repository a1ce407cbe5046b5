/*
 * Stand-in for Firebase Analytics: each logged event writes one line with its parameters.
 */
using System.Linq;
using Android.Content;
using Android.Host;
using Android.OS;

namespace Firebase.Analytics
{
    public class FirebaseAnalytics : Java.Lang.Object
    {
        public static FirebaseAnalytics GetInstance(Context context) => new FirebaseAnalytics();

        public void LogEvent(string name, Bundle? parameters) =>
            AndroidHost.Log($"[analytics] {name}{string.Concat(parameters?.Values.Select(p => $" {p.Key}={p.Value}") ?? Enumerable.Empty<string>())}");
    }
}
