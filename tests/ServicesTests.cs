/*
 * Tests the device-id, screen-state and camera-permission services on the shared Android host. The
 * host collection keeps these tests from running alongside the other host tests, because
 * AndroidHost is static. Permission results reaching the host activity are forwarded into a static
 * ActivityProvider, which is what CameraPermissionService is built on.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Services;
using Xunit;

[Collection("host")]
public class ServicesTests
{
    public class PermissionActivity : Activity
    {
        public static readonly ActivityProvider Provider = new ActivityProvider();

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) =>
            Provider.OnRequestPermissionsResult(requestCode, permissions, grantResults);
    }

    private static bool? AskCamera()
    {
        Task<bool> answer = null;
        AndroidHost.Run(() => answer = new CameraPermissionService(PermissionActivity.Provider).RequestPermissionAsync());
        // This returns null when the task is still pending after AndroidHost.Run returns, and no
        // assertion below accepts that.
        return answer.IsCompleted ? answer.Result : null;
    }

    [Fact]
    public void DeviceIdStaysWithTheStorageOfOneInstall()
    {
        // The id is tied to the folder named by XDG_DOCUMENTS_DIR: the same folder gives the same
        // id and a fresh folder gives a new one. The old value is put back in finally.
        var folder = Environment.GetEnvironmentVariable("XDG_DOCUMENTS_DIR");
        try
        {
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Directory.CreateTempSubdirectory().FullName);
            var first = new DeviceIdService(new Storage()).GetDeviceId().Id;
            Assert.Equal(first, new DeviceIdService(new Storage()).GetDeviceId().Id);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Directory.CreateTempSubdirectory().FullName);
            Assert.NotEqual(first, new DeviceIdService(new Storage()).GetDeviceId().Id);
        }
        finally
        {
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", folder);
        }
    }

    [Fact]
    public void ScreenReceiverFollowsScreenOffAndOnOnly()
    {
        var context = new Context();
        var receiver = new ScreenBroadcastReceiver(context);
        var changes = 0;
        receiver.WasScreenOnChanged += () => changes++;
        Assert.True(receiver.WasScreenOn);
        receiver.OnReceive(context, new Intent(Intent.ActionScreenOff));
        Assert.False(receiver.WasScreenOn);
        // ActionView changes nothing, so only the off and on intents count toward the two changes.
        receiver.OnReceive(context, new Intent(Intent.ActionView));
        receiver.OnReceive(context, new Intent(Intent.ActionScreenOn));
        Assert.True(receiver.WasScreenOn);
        Assert.Equal(2, changes);
    }

    [Fact]
    public void CameraPermissionIsAskedOnceAndARefusalAnswersFalse()
    {
        AndroidHost.Start(typeof(PermissionActivity));
        PermissionActivity.Provider.Activity = AndroidHost.TopActivity;
        Assert.True(AskCamera());
        // Once the grant has been given in this host run, a later refusal still answers true.
        AndroidHost.GrantPermissions = false;
        Assert.True(AskCamera());

        // After a fresh host start, with refusal set before asking, the answer is false.
        AndroidHost.Start(typeof(PermissionActivity));
        PermissionActivity.Provider.Activity = AndroidHost.TopActivity;
        AndroidHost.GrantPermissions = false;
        Assert.False(AskCamera());
        AndroidHost.Stop();
    }
}
