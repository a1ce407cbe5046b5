/*
 * Checks how CameraDetectionsResult.GetIsbnList pulls ISBNs out of detected barcodes and text
 * blocks. Each case builds one 640 by 480 result through the Isbns helper, gives every detection
 * the same unit-square corners, and compares the returned list in order.
 */
using System.Linq;
using Widgets.Camera;
using Widgets.Core;
using Xunit;

public class CameraUtilsTests
{
    private static readonly Vector2[] Corners = { (0f, 0f), (0f, 1f), (1f, 1f), (1f, 0f) };

    private static string[] Isbns(string[] barcodes, params string[] texts) =>
        new CameraDetectionsResult(640, 480,
            texts.Select(t => new CameraDetectionsResult.TextBlock(t, Corners)),
            barcodes.Select(b => new CameraDetectionsResult.Barcode(b, Corners))).GetIsbnList().ToArray();

    [Fact]
    public void FindsIsbnsInBarcodesAndText()
    {
        // Barcode hits come before text hits, and the five-digit barcode yields nothing.
        Assert.Equal(new[] { "9780306406157", "9781861972712", "0306406152" },
            Isbns(new[] { "9780306406157", "12345" }, "ISBN 978-1-86197-271-2", "ISBN 0-306-40615-2"));
    }

    [Theory]
    [InlineData("9780306406157", true)]
    [InlineData("9780306406158", false)]
    [InlineData("1230306406157", false)]
    [InlineData("080442957X", true)]
    [InlineData("0804429579", false)]
    [InlineData("97803064061", false)]
    public void BarcodesNeedAValidCheckDigitAndPrefix(string barcode, bool isIsbn)
    {
        Assert.Equal(isIsbn, Isbns(new[] { barcode }).Length == 1);
    }

    [Fact]
    public void TextSeparatorsJoinDigitsButLongGapsSplitThem()
    {
        Assert.Equal(new[] { "9780306406157" }, Isbns(new string[0], "978 0 30 640-615 7"));
        Assert.Empty(Isbns(new string[0], "978030 .... 6406157"));
        Assert.Equal(new[] { "9780306406157" }, Isbns(new string[0], "price 12\n9780306406157"));
        Assert.Equal(new[] { "080442957X" }, Isbns(new string[0], "ISBN 0-8044-2957-X"));
    }
}
