/*
 * Drives the Android widget layer on the shared host. It covers how ViewFactory maps widgets to
 * views and reuses them, and how WindowManager wires taps, text entry and the back key to widgets.
 * It also checks that WindowManager2 replaces one root with the next. The host screen is 360 by
 * 640, and each root shown is expected to take that size.
 */
using System.Linq;
using Android.App;
using Android.Host;
using Android.Views;
using Widgets.Browser;
using Widgets.Core;
using Widgets.Droid;
using Widgets.Ext;
using Xunit;

[Collection("host")]
public class WidgetsDroidTests
{
    public class TestActivity : Activity
    {
        public static WindowManager Windows;

        /// <summary>
        /// Key presses go to the window manager first, and only unhandled keys fall back to the
        /// base activity; this is how Back reaches the root's close callback.
        /// </summary>
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e) => Windows.OnKeyDown(keyCode, e, out var result) ? result : base.OnKeyDown(keyCode, e);
    }

    private static Activity StartHost()
    {
        AndroidHost.Start(typeof(TestActivity));
        return AndroidHost.TopActivity;
    }

    [Fact]
    public void ViewFactoryMapsWidgetsToViewsAndReusesReturnedOnes()
    {
        var factory = new ViewFactory(new Activity());
        // Registering the browser module is what makes BrowserWidget map to its own view.
        Widgets.Browser.Droid.BrowserWidgetModule.Register(factory);
        string ViewOf(AWidget widget) => factory.GetView(widget).GetType().Name;
        Assert.Equal("ContainerWidgetView", ViewOf(new ButtonWidget()));
        Assert.Equal("CanvasWidgetView", ViewOf(new BorderWidget()));
        Assert.Equal("ScrollWidgetView", ViewOf(new ListWidget()));
        Assert.Equal("TextInputWidgetView", ViewOf(new TextInputWidget()));
        Assert.Equal("BrowserWidgetView", ViewOf(new BrowserWidget()));
        // No camera module is registered here, and the camera scanner widget gets a
        // MagentaWidgetView.
        Assert.Equal("MagentaWidgetView", ViewOf(new Widgets.Camera.CameraScannerWidget()));

        var text = new TextWidget { Text = "a", Size = (10, 10) };
        var view = factory.GetView(text);
        // The view is detached from its widget and returned, and the next TextWidget request gets
        // this same view.
        view.Widget = null;
        factory.ReturnView(view);
        Assert.Same(view, factory.GetView(new TextWidget { Size = (5, 5) }));
        // The reused view still has width 10 from the first widget, not the 5 of the new one.
        Assert.Equal(10, view.AndroidView.LayoutParameters.Width);
    }

    [Fact]
    public void WindowManagerShowsARootSizedToTheScreenWhoseButtonsAndFieldsFollowTheirWidgets()
    {
        var activity = StartHost();
        TestActivity.Windows = new WindowManager(activity);
        var clicks = 0;
        var closes = 0;
        var accepted = 0;
        var input = new TextInputWidget { Hint = "ISBN", Size = (200, 40), Y = 100 };
        input.EditAccepted.Add(() => accepted++);
        var button = new ButtonWidget { Text = "Go", Size = (100, 40), Y = 200, ClickAction = () => clicks++ };
        var root = new RootWidget { Content = new ContainerWidget { Widgets = (input, button) } };
        root.CloseCallback.Add(() => closes++);
        AndroidHost.Run(() => TestActivity.Windows.ShowWindow(root));
        Assert.Equal(new Vector2(360, 640), root.Size);

        // Tap finds views by their text or hint. Type and Enter go to the focused field, which
        // raises EditAccepted once.
        Assert.True(AndroidHost.Tap("Go"));
        Assert.True(AndroidHost.Tap("ISBN"));
        AndroidHost.Type("978");
        AndroidHost.Enter();
        Assert.Equal(1, clicks);
        Assert.Equal(1, accepted);
        Assert.Equal("978", input.Text);
        AndroidHost.Run(() => input.Text = "979");
        // Setting Text on the host thread updates the view, which is listed with its x, y, width,
        // height and text.
        Assert.Contains("TextInputWidgetView 0,100,200,40 \"979\"", AndroidHost.Screen());
        AndroidHost.Back();
        Assert.Equal(1, closes);
        AndroidHost.Stop();
    }

    [Fact]
    public void WindowManager2StartsEachRootAndClosesThePreviousOne()
    {
        var activity = StartHost();
        var windows = AndroidHost.Run(() => new WindowManager2(activity, view => activity.SetContentView(view)));
        var first = new RootWidget { Content = new TextWidget { Text = "first" } };
        var second = new RootWidget { Content = new TextWidget { Text = "second" } };
        AndroidHost.Run(() => windows.ShowWindow(first));
        AndroidHost.Run(() => windows.ShowWindow(second));
        Assert.True(first.IsClosed);
        Assert.False(second.IsClosed);
        Assert.Equal(new Vector2(360, 640), second.Size);
        Assert.Equal("second", AndroidHost.Screen().Split('"')[1]);
        AndroidHost.Stop();
    }
}
