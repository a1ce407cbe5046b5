/*
 * Sends named events to Firebase Analytics, copying each key/value pair into a Bundle of string
 * parameters.
 */
using Android.Content;
using Android.OS;
using Firebase.Analytics;

namespace Services;

internal class AnalyticsService(Context context) : IAnalyticsService
{
    private readonly FirebaseAnalytics _firebaseAnalytics = FirebaseAnalytics.GetInstance(context);

    public void Track(string eventName, params (string Key, string Value)[] args)
    {
        // With no pairs the bundle stays null, so LogEvent gets null rather than an empty Bundle.
        var bundle = args.Length == 0 ? null : new Bundle();

        foreach (var (key, value) in args)
        {
            // A repeated key overwrites the earlier value.
            bundle?.PutString(key, value);
        }

        _firebaseAnalytics.LogEvent(eventName, bundle);
    }
}
