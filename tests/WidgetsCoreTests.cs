/*
 * Covers core widget behaviour: root and scroll layout, container child lists, bindable values and
 * their subscriptions, styled versus direct values, and themes inherited through nested
 * containers.
 */
using System.Linq;
using Widgets.Core;
using Widgets.Ext;
using Xunit;

public class WidgetsCoreTests
{
    [Fact]
    public void RootAndScrollLayOutTheirContentAndContainersEditTheirChildren()
    {
        var text = new TextWidget { Margin = new Thickness(10, 20, 30, 40) };
        var scroll = new ScrollWidget { Content = new ContainerWidget() };
        var root = new RootWidget { Content = text, Size = (800, 600) };
        // Margins of 10, 20, 30 and 40 inside 800 by 600 place the text at (10, 20) with size 800
        // - 40 = 760 by 600 - 60 = 540.
        Assert.Equal(new Vector2(10, 20), text.Position);
        Assert.Equal(new Vector2(760, 540), text.Size);
        root.Content = scroll;
        Assert.Equal(800 - ScrollWidget.ScrollBarSize, scroll.Content.Width);

        var container = new ContainerWidget();
        var a = new TextWidget();
        container.AddChild(a);
        container.AddChild(text);
        // After a has been added twice, a single RemoveChild leaves only text, so a never stays
        // listed twice.
        container.AddChild(a);
        Assert.True(container.RemoveChild(a));
        Assert.Equal(new AWidget[] { text }, container.Widgets);
        Assert.False(container.RemoveChild(a));
        container.Widgets = null;
        Assert.Empty(container.Widgets);
    }

    [Fact]
    public void BindableValueRaisesChangedOnlyForNewValuesAndSubscriptionsEnd()
    {
        var value = new BindableValue<int>(1);
        var seen = new System.Collections.Generic.List<int>();
        // Subscribing reports the current value 1 at once, and setting 1 again raises nothing.
        var subscription = value.Subscribe(v => seen.Add(v));
        value.Value = 1;
        value.Value = 2;
        subscription.Dispose();
        value.Value = 3;
        Assert.Equal(new[] { 1, 2 }, seen);
        // TrySetValue returns false for a value that is not a string.
        Assert.False(new BindableValue<string>().TrySetValue(5));
    }

    [Fact]
    public void StyleValueShowsUntilADirectValueWins()
    {
        var text = new TextWidget();
        text.TextSizeValue.SetStyledValue(30);
        Assert.Equal(30, text.TextSize);
        text.TextSize = 12;
        // Once TextSize has been set directly, later styled values no longer show.
        text.TextSizeValue.SetStyledValue(40);
        Assert.Equal(12, text.TextSize);
    }

    [Fact]
    public void ThemeReachesChildrenAddedLaterButNotThroughLeaves()
    {
        var theme = new Theme();
        theme.Add(new Style<TextWidget>("title") { { w => w.TextColorValue, (RgbaColor)0xFF0000FFu } });
        var outer = new ContainerWidget { Theme = theme };
        var inner = new ContainerWidget();
        var title = new TextWidget { StyleId = "title" };
        // title joins inner after inner is already under outer, and it still picks up outer's
        // theme.
        outer.AddChild(inner);
        inner.AddChild(title);
        Assert.Same(theme, title.Theme);
        Assert.Equal(255, title.TextColor.R);
        outer.Theme = null;
        Assert.Null(title.Theme);
    }
}
