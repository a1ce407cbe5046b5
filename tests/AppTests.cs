/*
 * Drives the app through the host as a user would, then checks the printed screen and the host's
 * logged lines. xUnit builds a new instance for every test, so the constructor and Dispose wrap
 * each one: a catalogue server on a free loopback port, its address passed to the app through an
 * environment variable, and an empty temporary HOME. Start, Tap, Type and Search build the steps,
 * Screen re-reads the screen after every action, and Lines picks log lines of one kind.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Android.Host;
using Server;
using SkiaSharp;
using Xunit;
using ZXing;

/// <summary>The app's jobs, run as Android runs them: the host starts StartUpActivity and takes taps, typing and keys.</summary>
[Collection("host")]
public class AppTests : IDisposable
{
    /// <summary>
    /// The ISBN-13 most tests search; the sell test uses its ISBN-10 form, and the invalid-ISBN
    /// test changes only its last digit.
    /// </summary>
    private const string Isbn = "9780306406157";
    private readonly CatalogueServer _server = new CatalogueServer(Path.Combine(AppContext.BaseDirectory, "catalogue.json"));

    public AppTests()
    {
        // A new empty directory per test; ScanSearchesTheBook writes its frame here, and two Start
        // calls in one test share it.
        Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory().FullName);
        // Port 0 lets the system pick a free port; the listener is stopped at once so the
        // catalogue server can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        _server.Start(port);
        Environment.SetEnvironmentVariable("BRALENIA_API_URL", $"http://127.0.0.1:{port}");
    }

    public void Dispose()
    {
        AndroidHost.Stop();
        _server.Dispose();
    }

    private static string Screen => AndroidHost.Screen();

    private static string[] Lines(string kind)
    {
        // Filters a snapshot taken under a lock on the list itself; Lines("toast") gives every
        // line starting "[toast]", in logged order.
        lock (AndroidHost.Lines)
            return AndroidHost.Lines.Where(l => l.StartsWith($"[{kind}]")).ToArray();
    }

    /// <summary>Starts the app; past the tutorial unless it is the test's subject.</summary>
    private static void Start(bool tutorial = false)
    {
        AndroidHost.Start(AndroidHost.FindLauncher(Path.Combine(AppContext.BaseDirectory, "BraleNia.dll")));
        // Each tutorial page shows "Next", so tapping until none is shown lands on Home; with no
        // tutorial shown, as on a second Start in one test, the loop ends at once.
        while (!tutorial && Screen.Contains("\"Next\""))
            Tap("Next");
    }

    private static void Tap(string text) => Assert.True(AndroidHost.Tap(text), $"no view shows \"{text}\":\n{Screen}");

    private static void Type(string field, string text)
    {
        // The field is found by the text it shows, such as its hint "ISBN", and tapped before
        // typing.
        Tap(field);
        AndroidHost.Type(text);
    }

    private static void Search(string isbn, string mode = "Buy/Rent")
    {
        Type("ISBN", isbn);
        Tap(mode);
    }

    [Fact]
    public void StartShowsTheFirstPageAndBackOnHomeEndsTheRun()
    {
        Start(tutorial: true);
        // The launcher activity has already handed over: one activity remains, a
        // RootWidgetViewActivity.
        Assert.Equal("RootWidgetViewActivity", AndroidHost.TopActivity.GetType().Name);
        Assert.Single(AndroidHost.Activities);
        Assert.Contains("\"Welcome\"", Screen);
        Tap("Next");
        Tap("Next");
        Tap("Next");
        AndroidHost.Back();
        Assert.True(AndroidHost.Ended);
    }

    [Fact]
    public void TutorialStepsLeadHomeOnTheFirstStartOnly()
    {
        Start(tutorial: true);
        Assert.Contains("Step 1 of 3", Screen);
        Tap("Next");
        Assert.Contains("Step 2 of 3", Screen);
        Tap("Next");
        Tap("Next");
        Assert.Contains("\"Buy/Rent\"", Screen);
        // Restarting with the same HOME skips the tutorial.
        Start(tutorial: true);
        Assert.DoesNotContain("Step 1 of 3", Screen);
        Assert.Contains("\"Buy/Rent\"", Screen);
    }

    /// <summary>Shows the image to the camera on Home; the book's results page must follow.</summary>
    private static void ScanSearchesTheBook(SKBitmap image)
    {
        var path = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "frame.png");
        File.WriteAllBytes(path, image.Encode(SKEncodedImageFormat.Png, 100).ToArray());
        Start();
        Assert.Contains("CameraScannerWidgetView", Screen);
        AndroidHost.CameraImage = path;
        // Polls at most 100 times, 100 ms apart, about ten seconds in all; the next assertion
        // fails if the search never showed the book.
        for (var i = 0; i < 100 && !Screen.Contains("Signals and Systems in Practice"); i++)
            System.Threading.Thread.Sleep(100);
        Assert.Contains($"\"ISBN {Isbn}\"", Screen);
    }

    [Fact]
    public void ACameraFrameWithAnIsbnBarcodeSearchesIt()
    {
        // ZXing writes the EAN-13 barcode as BGRA bytes, four a pixel, so the Bgra8888 bitmap can
        // take them unchanged through Marshal.Copy.
        var pixels = new BarcodeWriterPixelData { Format = BarcodeFormat.EAN_13, Options = { Width = 400, Height = 200, Margin = 40 } }.Write(Isbn);
        using var bitmap = new SKBitmap(new SKImageInfo(pixels.Width, pixels.Height, SKColorType.Bgra8888));
        System.Runtime.InteropServices.Marshal.Copy(pixels.Pixels, 0, bitmap.GetPixels(), pixels.Pixels.Length);
        ScanSearchesTheBook(bitmap);
    }

    [Fact]
    public void ACameraFrameWithAPrintedIsbnAndNoBarcodeSearchesIt()
    {
        using var bitmap = new SKBitmap(640, 480);
        using (var canvas = new SKCanvas(bitmap))
        using (var font = new SKFont(SKTypeface.Default, 32))
        using (var paint = new SKPaint { Color = SKColors.Black })
        {
            canvas.Clear(SKColors.White);
            // No barcode is drawn, so this frame checks that the printed ISBN, hyphens included,
            // is read.
            canvas.DrawText("ISBN 978-0-306-40615-7", 80, 250, font, paint);
        }
        ScanSearchesTheBook(bitmap);
    }

    [Fact]
    public void ARefusedCameraGivesAToastAndTheWayToTheAppsSettings()
    {
        Start(tutorial: true);
        // Set while the tutorial shows; the refusal and its toast appear once the last Next is
        // tapped.
        AndroidHost.GrantPermissions = false;
        Tap("Next");
        Tap("Next");
        Tap("Next");
        Assert.Contains("[toast] Camera permission refused", Lines("toast"));
        Assert.DoesNotContain("CameraScannerWidgetView", Screen);
        Tap("Open settings");
        Assert.Equal("[intent] android.settings.APPLICATION_DETAILS_SETTINGS package:com.bralenia", Lines("intent").Single());
    }

    [Fact]
    public void AnInvalidIsbnGivesAToastAndStaysHome()
    {
        Start();
        // Only the check digit differs from Isbn.
        Search("9780306406158");
        Assert.Contains("[toast] Invalid ISBN", Lines("toast"));
        Assert.Contains("\"Buy/Rent\"", Screen);
    }

    [Fact]
    public void BuyResultsShowTheBookAndItsOffersCheapestFirst()
    {
        Start();
        Search("978-0-306-40615-7");
        var screen = Screen;
        Assert.Contains("\"Signals and Systems in Practice\"", screen);
        Assert.Contains("\"Marian Holt\"", screen);
        Assert.Contains($"\"ISBN {Isbn}\"", screen);
        // Split('"')[1] takes the quoted text of each offer line; buys come cheapest first, then
        // the rent.
        var offers = screen.Split('\n').Where(l => l.Contains(": buy ") || l.Contains(": rent ")).Select(l => l.Split('"')[1]).ToArray();
        Assert.Equal(new[] { "Paper Lane: buy 38.50", "Margin Books: buy 40.10", "Quire & Co: buy 42.00", "Shelfwise: rent 14.99" }, offers);
    }

    [Fact]
    public void AnUnknownBookOrNoServerGivesAToastAndStaysHome()
    {
        Start();
        Search("9781234567897");
        Assert.Contains("[toast] Book not found", Lines("toast"));
        // With the server stopped the same search can no longer connect, which gives a different
        // toast.
        _server.Stop();
        Tap("9781234567897");
        AndroidHost.Type(Isbn);
        Tap("Buy/Rent");
        Assert.Contains("[toast] No connection to the server", Lines("toast"));
        Assert.Contains("\"Buy/Rent\"", Screen);
    }

    [Fact]
    public void SellResultsShowTheSellOffersHighestFirst()
    {
        Start();
        // The ISBN-10 form is searched; sell offers come highest price first.
        Search("0306406152", "Sell");
        var offers = Screen.Split('\n').Where(l => l.Contains(": ")).Select(l => l.Split('"')[1]).ToArray();
        Assert.Equal(new[] { "Shelfwise: sell 12.25", "Paper Lane: sell 9.75" }, offers);
    }

    [Fact]
    public void AnOfferShowsTheVendorsPageAndBackReturns()
    {
        Start();
        Search(Isbn);
        Tap("Paper Lane: buy 38.50");
        Assert.Contains("WebView 0,52,360,588 \"https://books.example/paperlane/9780306406157\"", Screen);
        AndroidHost.Back();
        Assert.Contains("\"Paper Lane: buy 38.50\"", Screen);
    }

    [Fact]
    public void TheBookshelfKeepsBooksOverARestartAndSearchesThemAgain()
    {
        Start();
        Search(Isbn);
        Tap("Add to bookshelf");
        Assert.Contains("\"Remove from bookshelf\"", Screen);
        // A count of "1" shows while the book is on the shelf and must be gone after removal.
        Assert.Contains("TextWidgetView 338,0,22,18 \"1\"", Screen);
        AndroidHost.Back();
        Assert.Contains("\"1\"", Screen);

        // This second Start shares HOME, so the shelf must survive the restart.
        Start();
        Tap("Bookshelf");
        // 14.99 is the rent price from the buy results; on failure the message is the whole
        // screen.
        Assert.True(Screen.Contains($"Marian Holt, 14.99, added {DateTime.Now:yyyy-MM-dd}"), Screen);
        Tap("Signals and Systems in Practice");
        Assert.Contains("\"Paper Lane: buy 38.50\"", Screen);
        AndroidHost.Back();
        Tap("Remove");
        Assert.Contains("\"Your bookshelf is empty\"", Screen);
        Assert.DoesNotContain("\"1\"", Screen);
    }

    [Fact]
    public void FaqShowsQuestionsAndAnswersAndBackReturns()
    {
        Start();
        Tap("FAQ");
        Assert.Contains("\"How do I find a book?\"", Screen);
        Assert.Contains("\"A list of books you keep, with the best price seen and the date you added them. Tap a book to search it again.\"", Screen);
        AndroidHost.Back();
        Assert.Contains("\"Buy/Rent\"", Screen);
    }

    [Fact]
    public void EmailHandsTheMessageWithTheVersionsToTheMailApp()
    {
        Start();
        Tap("Contact");
        Tap("Email us");
        Tap("Send");
        Assert.Contains("[toast] Please write a message", Lines("toast"));
        Type("Subject", "Prices");
        Type("Message", "Hello");
        Tap("Send");
        // Newlines in the logged intent appear as \n escapes; a signature with app and OS versions
        // follows the message.
        Assert.Equal("[intent] android.intent.action.SENDTO mailto: EMAIL=support@bralenia.example SUBJECT=Prices TEXT=Hello\\n\\n--\\nApp version: 1.0.0\\nOS version: Android 10",
            Lines("intent").Single());
        Assert.Contains("\"Email us\"", Screen);
    }

    [Fact]
    public void TappingTheIsbnCopiesIt()
    {
        Start();
        Search(Isbn, "Sell");
        Tap($"ISBN {Isbn}");
        Assert.Equal($"[clipboard] {Isbn}", Lines("clipboard").Single());
        Assert.Contains("[toast] ISBN copied", Lines("toast"));
    }

    [Fact]
    public void PageViewsAndSearchesAreTracked()
    {
        Start();
        Search(Isbn, "Sell");
        // Tapping through the tutorial logs one page view for it, not one per page.
        Assert.Equal(new[] { "[analytics] page_view page=tutorial", "[analytics] page_view page=home", $"[analytics] search isbn={Isbn} mode=sell", "[analytics] page_view page=sell_results" },
            Lines("analytics"));
    }
}
