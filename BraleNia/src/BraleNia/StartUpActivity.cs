/*
 * Launcher activity that registers itself with AndroidActivityService and then starts
 * MyApp.Shared.Init, which is async void, so OnCreate cannot await the app run.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Services;

namespace BraleNia
{
    [Activity(Label = "BraleNia", MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait)]
    public class StartUpActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            RequestWindowFeature(WindowFeatures.NoTitle); 

            base.OnCreate(savedInstanceState);

            AndroidActivityService.Instance.OnCreate(this, savedInstanceState);

            MyApp.Shared.Init(this);
        }
    }
}
