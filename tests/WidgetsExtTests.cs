/*
 * Checks the layout, list, gesture, drawing, navigation and style extensions against hand-worked
 * numbers. Fixed makes a TextWidget with a set size and alignment, so most cases mix fixed
 * children with stretching ones and trace where each one lands.
 */
using System.Linq;
using Widgets.Core;
using Widgets.Ext;
using Xunit;

public class WidgetsExtTests
{
    private static TextWidget Fixed(float w, float h, AlignmentType horizontal = AlignmentType.Left, AlignmentType vertical = AlignmentType.Top) =>
        new TextWidget { Size = (w, h), HorizontalAlignment = new Alignment(horizontal), VerticalAlignment = new Alignment(vertical) };

    [Fact]
    public void StacksAndOverflowPlaceTheirChildren()
    {
        var a = Fixed(50, 20);
        var b = new TextWidget { Height = 30 };
        var vertical = new VerticalStackWidget { Spacing = 5, Padding = 10 };
        vertical.Width = 200;
        // With padding 10 and spacing 5, b starts at 10 + 20 + 5 = 35 and stretches to 200 - 20 =
        // 180. The stack grows to 10 + 20 + 5 + 30 + 10 = 75.
        vertical.Widgets = (a, b);
        Assert.Equal(new Vector2(10, 10), a.Position);
        Assert.Equal(new Vector2(10, 35), b.Position);
        Assert.Equal(180, b.Width);
        Assert.Equal(75, vertical.Height);

        var c = Fixed(40, 10, vertical: AlignmentType.Bottom);
        var horizontal = new HorizontalStackWidget { Spacing = 4, Height = 50 };
        horizontal.Widgets = (Fixed(30, 10), c);
        // There is no padding here: c starts at 30 + 4 = 34 and sits at the bottom at 50 - 10 =
        // 40. The width is 30 + 4 + 40 = 74.
        Assert.Equal(new Vector2(34, 40), c.Position);
        Assert.Equal(74, horizontal.Width);

        var centered = Fixed(20, 10, AlignmentType.Center, AlignmentType.Center);
        var right = Fixed(20, 10, AlignmentType.Right, AlignmentType.Stretch);
        var centeredOver = Fixed(20, 10, AlignmentType.Center | AlignmentType.Overflow);
        var rightOver = Fixed(20, 10, AlignmentType.Right | AlignmentType.Overflow);
        var overflow = new OverflowWidget { Size = (100, 50) };
        overflow.Widgets = (centered, right, centeredOver, rightOver);
        // In 100 by 50, centring a 20 by 10 child gives (40, 20), Right gives x = 80, and Stretch
        // fills the height of 50.
        Assert.Equal(new Vector2(40, 20), centered.Position);
        Assert.Equal(new Vector2(80, 0), right.Position);
        Assert.Equal(50, right.Height);
        Assert.Equal(40, centeredOver.X);
        Assert.Equal(80, rightOver.X);
    }

    [Fact]
    public void GridsShareFreeSpaceByWeight()
    {
        var one = new TextWidget { HorizontalAlignment = new Alignment(AlignmentType.Stretch, 1) };
        var two = new TextWidget { HorizontalAlignment = new Alignment(AlignmentType.Stretch, 2) };
        var horizontal = new HorizontalGridWidget { Spacing = 10, Size = (360, 40) };
        horizontal.Widgets = (one, Fixed(40, 40), two);
        // The free width is 360 - 40 - 2 * 10 = 300, split 1:2 into 100 and 200, so two starts at
        // 100 + 10 + 40 + 10 = 160.
        Assert.Equal(100, one.Width);
        Assert.Equal(200, two.Width);
        Assert.Equal(160, two.X);

        var top = new TextWidget { VerticalAlignment = new Alignment(AlignmentType.Fill, 3) };
        var bottom = new TextWidget { VerticalAlignment = new Alignment(AlignmentType.Stretch, 1) };
        var vertical = new VerticalGridWidget { Size = (100, 420) };
        vertical.Widgets = (top, Fixed(10, 20), bottom);
        // Fill and Stretch both take weighted shares: 420 - 20 = 400 split 3:1 gives 300 and 100,
        // and bottom starts at 300 + 20 = 320.
        Assert.Equal(300, top.Height);
        Assert.Equal(100, bottom.Height);
        Assert.Equal(320, bottom.Y);
    }

    [Fact]
    public void ListsPlaceTheirItemsAndRecycledListKeepsOnlyVisibleOnes()
    {
        var list = new ListWidget { ItemHeight = 30, Size = (100, 60) };
        list.DataTemplate = (item, ct) => item is string s ? new TextWidget { Text = s } : null;
        list.ItemsSource = new object[] { "a", 2 };
        var items = ((ContainerWidget)list.Content).Widgets;
        Assert.Equal("a", ((TextWidget)items[0]).Text);
        // The template returns null for 2, and a TextWidget saying "Not found 2" takes its place.
        Assert.Equal("Not found 2", ((TextWidget)items[1]).Text);
        Assert.Equal(30, items[1].Y);

        var recycled = new RecycledListWidget { Size = (100, 50), Spacing = 10 };
        var rows = Enumerable.Range(0, 5).Select(_ => (AWidget)new TextWidget { Height = 40 }).ToImmutableList();
        recycled.RecycledWidgets = rows;
        var container = (ContainerWidget)recycled.Content;
        Assert.Equal(2, container.Widgets.Count);
        // Five rows of 40 with four gaps of 10 give 240.
        Assert.Equal(240, container.Height);
        recycled.ScrollYValue.Value = 100;
        // Scrolled to 100, the 50-high view spans 100 to 150. Row 2 covers 100 to 140, and row 3,
        // which starts at 150, is still kept.
        Assert.Equal(new[] { rows[2], rows[3] }, container.Widgets);
    }

    [Fact]
    public void ButtonClicksOnlyWhenReleasedInside()
    {
        var clicks = 0;
        var button = new ButtonWidget { Text = "Go", Size = (100, 40), ClickAction = () => clicks++ };
        var gesture = button.Gestures.Single();
        gesture.Down(10, 10);
        gesture.Up(50, 20);
        gesture.Down(10, 10);
        gesture.Move(150, 20);
        // The second press moves outside the 100-wide button before release, so only the first
        // press counts.
        gesture.Up(150, 20);
        Assert.Equal(1, clicks);
        Assert.Equal(3, button.Widgets.Count);
    }

    [Fact]
    public void VisualsDrawBordersImagesAndHelperShapes()
    {
        var border = new BorderWidget { FillColor = 0xFFFFFFFFu, Shadow = 2, Radius = 5 };
        var units = border.OnVisual(100, 50).Cast<ShapeUnit>().ToList();
        Assert.Equal(3, units.Count);
        Assert.Equal(7, units[2].Segments.Count);
        var round = (ShapeUnit)new BorderWidget { Radius = 30 }.OnVisual(100, 50).Single();
        // A radius of 30 is capped at 25, half the height of 50.
        Assert.Equal(25, ((Arc)round.Segments.First()).Radius);
        // Padding 60 leaves no room in 100 by 50, so nothing is drawn.
        Assert.Empty(new BorderWidget { Padding = 60 }.OnVisual(100, 50));

        var image = new ImageWidget { Image = new FakeImage(), ImageAlignment = ImageAlignment.InnerCenter };
        var unit = (ImageUnit)image.OnVisual(100, 100).Single();
        // The 200 by 100 image is scaled by 0.5 to fit 100 wide, which gives height 50, centred at
        // y = (100 - 50) / 2 = 25.
        Assert.Equal((0d, 25d, 100d, 50d), (unit.X, unit.Y, unit.Width, unit.Height));

        var draw = CanvasHelper.Create(c => { c.Rectangle(2, RgbaColors.Black); c.Circle(c.Center, 5, RgbaColors.Magenta); });
        var shapes = draw(40, 20).ToList();
        Assert.True(((ShapeUnit)shapes[0]).IsClosed);
        // The circle starts at its top point: the centre (20, 10) with the radius 5 taken off y.
        Assert.Equal((20d, 5d), ((CircleUnit)shapes[1]).StartPoint);
    }

    [Fact]
    public void NavigationFitsContentAtCenterAndZoomsAroundAPoint()
    {
        var navigation = new NavigationExtension();
        navigation.ChangeScreenSize(200, 100);
        navigation.FitAtCenter(0, 0, 400, 100);
        // Fitting 400 by 100 into 200 by 100 takes scale min(200 / 400, 100 / 100) = 0.5, and the
        // scaled height of 50 is centred at y = 25.
        Assert.Equal((0.5f, 0f, 25f), (navigation.Scale, navigation.X, navigation.Y));
        navigation.ScaleUp(0, 25);
        Assert.Equal(25f, navigation.Y, 3);
        // ScaleUp raises the scale by a factor of 1.05 to 0.525, and because it zooms about y =
        // 25, Y stays at 25.
        Assert.Equal(0.525f, navigation.Scale, 3);
    }

    [Fact]
    public void StylesApplyTheirBaseFirstAndOnlyToTheirType()
    {
        var large = new Style<TextWidget> { { w => w.TextSizeValue, 20f }, { w => w.TextColorValue, RgbaColors.Magenta } };
        var theme = new Theme();
        theme.Add(new Style<TextWidget>("big", large) { { w => w.TextSizeValue, 30f } });
        var text = new TextWidget { StyleId = "big", Theme = theme };
        // The base style applies first, so the derived 30 beats the base's 20 while Magenta from
        // the base survives.
        Assert.Equal(30, text.TextSize);
        Assert.Equal(RgbaColors.Magenta, text.TextColor);
        Assert.ThrowsAny<System.Exception>(() => large.Apply(new TextInputWidget()));
    }

    private class FakeImage : IImage
    {
        public int PixelWidth => 200;
        public int PixelHeight => 100;
    }
}
