/*
 * Drives the app as nested awaits: each page is built by the activator, its choices are awaited
 * one at a time, and a handler says whether to stay, rebuild the page or leave. Opening another
 * page awaits that page's own loop, so Back returns one level. A stored flag runs the tutorial
 * once before home. Searches call the API service and open the buy or sell results, whose offers
 * open the vendor page; the bookshelf controller is shared by results and bookshelf pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Widgets.Camera;

namespace BraleNia
{
    /// <summary>
    /// The app's flow: each page is shown through the activator and its choices are awaited in turn; a choice that leads to
    /// another page awaits that page until its back, then shows the first page again. Back on Home ends RunFromStart.
    /// </summary>
    internal class MainStoryboard
    {
        public const string SupportEmail = "support@bralenia.example";
        /// <summary>
        /// Any stored value marks the tutorial as seen; only a missing key shows it.
        /// </summary>
        public const string TutorialShownKey = "Tutorial.Shown";

        private readonly IPageActivator _pages;
        private readonly Services.ExternalAppService _externalApps;
        private readonly Services.CameraPermissionService _cameraPermission;
        private readonly Services.IToastService _toast;
        private readonly Services.ICopyPasteService _copyPaste;
        private readonly BraleNiaApiService _api;
        private readonly Services.IStorage _storage;
        private readonly BookshelfModelController _bookshelf;
        private readonly Services.IAnalyticsService _analytics;
        private readonly Services.ISystemActionsService _systemActions;
        private readonly Services.IPlatformInfo _platformInfo;
        /// <summary>
        /// This is the last camera ISBN that led to a search. It is handed to each new home page so
        /// that returning there does not search the same barcode again while it is still in view.
        /// </summary>
        private string _lastScannedIsbn;
        private CancellationToken _ct;

        /// <summary>What a page does after a choice: stays, is shown anew (another page was shown meanwhile), or is left.</summary>
        private enum After
        {
            Stay,
            /// <summary>
            /// ShowAgain is also the start value in ShowPageAsync, so a page is always built at
            /// least once.
            /// </summary>
            ShowAgain,
            Leave,
        }

        public MainStoryboard(IPageActivator pageActivator, Services.ExternalAppService externalAppService, Services.CameraPermissionService cameraPermissionService,
            Services.IToastService toastService, Services.ICopyPasteService copyPasteService, BraleNiaApiService apiService, Services.IStorage storage,
            BookshelfModelController bookshelfModelController, Services.IAnalyticsService analyticsService, Services.ISystemActionsService systemActionsService,
            Services.IPlatformInfo platformInfo)
        {
            _pages = pageActivator;
            _externalApps = externalAppService;
            _cameraPermission = cameraPermissionService;
            _toast = toastService;
            _copyPaste = copyPasteService;
            _api = apiService;
            _storage = storage;
            _bookshelf = bookshelfModelController;
            _analytics = analyticsService;
            _systemActions = systemActionsService;
            _platformInfo = platformInfo;
        }

        public async Task RunFromStart(CancellationToken ct)
        {
            _ct = ct;
            if (_storage.LoadString(TutorialShownKey, null) == null)
            {
                // Only Next leaves the tutorial, but Back also returns, and either way the flag is
                // saved afterwards.
                await ShowPageAsync("tutorial", _pages.ActivateTutorial, choice => choice.Kind == ChoiceKind.Next ? After.Leave : After.Stay);
                _storage.SaveString(TutorialShownKey, "true");
            }
            await ShowPageAsync("home", ActivateHomeAsync, HandleHomeAsync);
        }

        /// <summary>
        /// Shows a page and handles its choices until Back or Leave; after ShowAgain the page is activated anew.
        /// Bookshelf opens the bookshelf page from any other page.
        /// </summary>
        private async Task ShowPageAsync<T>(string name, Func<Task<T>> activate, Func<T, PageChoice, Task<After>> handle)
            where T : IChoicePage
        {
            After after = After.ShowAgain;
            while (after == After.ShowAgain)
            {
                // Each pass asks the activator for a fresh page, so anything changed while another
                // page was shown, such as the shelf state, is read again.
                T page = await activate();
                _analytics.Track("page_view", ("page", name));
                after = After.Stay;
                while (after == After.Stay)
                {
                    // WaitAsync throws once the token is cancelled, which unwinds every nested
                    // page loop up to RunFromStart.
                    PageChoice choice = await page.NextChoiceAsync().WaitAsync(_ct);
                    // Back is checked before the handler runs, so every page leaves on Back
                    // whatever its handler would return.
                    if (choice.Kind == ChoiceKind.Back)
                        return;
                    // Bookshelf on the bookshelf page itself goes to its handler, which stays,
                    // instead of stacking another bookshelf page.
                    if (choice.Kind == ChoiceKind.Bookshelf && !(page is IBookshelfPage))
                    {
                        await ShowBookshelfAsync();
                        after = After.ShowAgain;
                    }
                    else
                    {
                        after = await handle(page, choice);
                    }
                }
            }
        }

        private Task ShowPageAsync<T>(string name, Func<T> activate, Func<PageChoice, After> handle = null)
            where T : IChoicePage
        {
            // With no handler every choice stays, so such a page is left only by Back or rebuilt
            // after a bookshelf visit.
            return ShowPageAsync(name, () => Task.FromResult(activate()), (page, choice) => Task.FromResult(handle?.Invoke(choice) ?? After.Stay));
        }

        private async Task<IHomePage> ActivateHomeAsync()
        {
            IHomePage page = _pages.ActivateHomePage();
            // This is set before the page is shown, so the first camera frames already skip the
            // ISBN that was just searched.
            page.IgnoredIsbn = _lastScannedIsbn;
            await ShownAsync(page);
            // Permission is requested every time home is built, including after returning from
            // another page.
            bool granted = await _cameraPermission.RequestPermissionAsync();
            if (!granted)
                _toast.Show("Camera permission refused");
            page.CameraGranted = granted;
            return page;
        }

        /// <summary>Completes once the page is laid out on screen, so its activity is the one in front (permission requests go there).</summary>
        private static Task ShownAsync(IPage page)
        {
            if (page.Root.Size.X > 0)
                return Task.CompletedTask;
            // Asynchronous continuations keep the awaiting code from running inside the
            // size-change event. TrySetResult makes any later size changes harmless.
            var shown = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            page.Root.SizeValue.Changed += () => shown.TrySetResult();
            return shown.Task;
        }

        private async Task<After> HandleHomeAsync(IHomePage page, PageChoice choice)
        {
            switch (choice.Kind)
            {
                case ChoiceKind.Scanned:
                    // The ISBN is remembered before the search so the rebuilt home page ignores
                    // this barcode; a scan always searches in buy mode.
                    _lastScannedIsbn = choice.Value;
                    return await SearchAsync(choice.Value, false);
                case ChoiceKind.Buy:
                case ChoiceKind.Sell:
                    // Typed text is normalized and checked here; scans skip this because they come
                    // from the scanner's ISBN list.
                    string isbn = ToIsbn(choice.Value);
                    if (isbn == null)
                    {
                        _toast.Show("Invalid ISBN");
                        return After.Stay;
                    }
                    return await SearchAsync(isbn, choice.Kind == ChoiceKind.Sell);
                case ChoiceKind.OpenSettings:
                    _systemActions.OpenAppSettings();
                    return After.Stay;
                case ChoiceKind.Faq:
                    await ShowPageAsync("faq", _pages.ActivateFaqPage);
                    // ShowAgain rebuilds home, which also asks for camera permission again.
                    return After.ShowAgain;
                case ChoiceKind.Contact:
                    await ShowContactAsync();
                    return After.ShowAgain;
            }
            return After.Stay;
        }

        /// <summary>The ISBN in the typed text (its digits and X), if CameraUtils takes it as one; else null.</summary>
        private static string ToIsbn(string text)
        {
            // Only digits and X are kept, upper-cased, so "isbn 0-306-40615-2" becomes
            // "0306406152".
            string digits = new string((text ?? "").Where(c => char.IsDigit(c) || c == 'X' || c == 'x').ToArray()).ToUpperInvariant();
            var barcode = new CameraDetectionsResult.Barcode(digits, default, default, default, default);
            // The digits are wrapped as a single barcode detection so they pass the same ISBN
            // check as a camera scan. If no ISBN is found, the result is null.
            return new CameraDetectionsResult(0, 0, Array.Empty<CameraDetectionsResult.TextBlock>(), new[] { barcode }).GetIsbnList().FirstOrDefault();
        }

        /// <summary>Searches the book and shows its results; stays (after a toast) when it can't.</summary>
        private async Task<After> SearchAsync(string isbn, bool sell)
        {
            // The search is tracked before the request, so failed and not-found searches are
            // counted too.
            _analytics.Track("search", ("isbn", isbn), ("mode", sell ? "sell" : "buy"));
            BookSearchResult result;
            try
            {
                // The service throws HttpRequestException for a missing server setting, a timeout
                // or an error status, and all of these are handled below. Cancellation through the
                // token is not caught and ends the flow.
                result = await _api.GetBookAsync(isbn, _ct);
            }
            catch (HttpRequestException)
            {
                _toast.Show("No connection to the server");
                return After.Stay;
            }
            // Null covers both a not-found response and a reply that carries no book.
            if (result?.Book == null)
            {
                _toast.Show("Book not found");
                return After.Stay;
            }
            await ShowResultsAsync(result, sell);
            return After.ShowAgain;
        }

        private Task ShowResultsAsync(BookSearchResult result, bool sell)
        {
            bsBook book = result.Book;
            // Missing offers count as none, and kinds match ignoring case. Sell mode keeps "sell"
            // offers; buy mode keeps "buy" and "rent".
            List<Offer> offers = (result.Offers ?? new List<Offer>())
                .Where(it => sell ? IsKind(it, "sell") : IsKind(it, "buy") || IsKind(it, "rent"))
                .ToList();
            // This is the best price for the user: the highest sell offer or the lowest buy/rent
            // offer. Offers of 9.99 and 12.50 give 12.50 when selling and 9.99 when buying; no
            // offers give null.
            decimal? bestPrice = offers.Count == 0 ? (decimal?)null : sell ? offers.Max(it => it.Price) : offers.Min(it => it.Price);

            Task<IResultPage> Activate()
            {
                IResultPage page = sell ? _pages.ActivateSellResultsPage() : _pages.ActivateBuyRentResultsPage();
                page.SetBook(book, offers);
                // Shelf state is read at every activation, so a removal made on the bookshelf page
                // shows when the results page comes back.
                page.Shelved = _bookshelf.Contains(book.isbn13);
                return Task.FromResult(page);
            }

            async Task<After> Handle(IResultPage page, PageChoice choice)
            {
                switch (choice.Kind)
                {
                    case ChoiceKind.CopyIsbn:
                        // The ISBN-10 is used when the book has no ISBN-13.
                        _copyPaste.Copy(book.isbn13 ?? book.isbn10);
                        _toast.Show("ISBN copied");
                        break;
                    case ChoiceKind.ToggleShelf:
                        // The shelf is keyed by ISBN-13 throughout.
                        if (_bookshelf.Contains(book.isbn13))
                        {
                            _bookshelf.Remove(book.isbn13);
                        }
                        else
                        {
                            // A new entry copies the book's fields, along with the best price from
                            // this search and the current local time.
                            _bookshelf.Add(new bsBook { imageUrl = book.imageUrl, author = book.author, dateAdd = DateTime.Now, isbn10 = book.isbn10, isbn13 = book.isbn13, price = bestPrice, title = book.title });
                        }
                        // The state is read back from the shelf rather than flipped, so the page
                        // shows what is actually stored.
                        page.Shelved = _bookshelf.Contains(book.isbn13);
                        break;
                    case ChoiceKind.Offer:
                        // The results page is rebuilt once the vendor page is left by Back.
                        await ShowVendorAsync(choice.Offer.Url);
                        return After.ShowAgain;
                }
                return After.Stay;
            }

            return ShowPageAsync(sell ? "sell_results" : "buy_results", Activate, Handle);
        }

        private static bool IsKind(Offer offer, string kind)
        {
            return string.Equals(offer.Kind, kind, StringComparison.OrdinalIgnoreCase);
        }

        private Task ShowVendorAsync(string url)
        {
            // The vendor page has no handler, so it is left only by Back, or rebuilt after a
            // bookshelf visit.
            return ShowPageAsync("vendor", () =>
            {
                IVendorPage page = _pages.ActivateVendorPage();
                // The check is set before the Url so it is already in place for the first load.
                page.CanNavigateTo = CanNavigateInPlace;
                page.Url = url;
                return page;
            });
        }

        /// <summary>http and https load in the vendor page; any other link goes to the app that handles it.</summary>
        private bool CanNavigateInPlace(string url)
        {
            // An https link returns true and loads in place. A mailto link or unparsable text is
            // passed to OpenUrl, and the page's own navigation is cancelled.
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                return true;
            _externalApps.OpenUrl(url);
            return false;
        }

        private Task ShowBookshelfAsync()
        {
            return ShowPageAsync("bookshelf", () =>
            {
                IBookshelfPage page = _pages.ActivateBookshelfPage();
                // ToList gives the page its own list rather than the controller's.
                page.Books = _bookshelf.GetAll().ToList();
                return Task.FromResult(page);
            }, async (page, choice) =>
            {
                switch (choice.Kind)
                {
                    case ChoiceKind.Remove:
                        _bookshelf.Remove(choice.Value);
                        // The list is re-read after each removal so the page matches the shelf.
                        page.Books = _bookshelf.GetAll().ToList();
                        break;
                    case ChoiceKind.Search:
                        // Stored ISBNs are normalized when possible, otherwise searched as stored.
                        // A found book returns ShowAgain, so the shelf is rebuilt after the
                        // results page.
                        return await SearchAsync(ToIsbn(choice.Value) ?? choice.Value, false);
                }
                return After.Stay;
            });
        }

        private Task ShowContactAsync()
        {
            return ShowPageAsync("contact", () =>
            {
                IContactPage page = _pages.ActivateContactPage();
                page.SupportEmail = SupportEmail;
                return Task.FromResult(page);
            }, async (page, choice) =>
            {
                if (choice.Kind != ChoiceKind.Email)
                    return After.Stay;
                // A successful Send returns Leave and closes the email page, after which the
                // contact page is rebuilt.
                await ShowPageAsync("email", () => Task.FromResult(_pages.ActivateEmailPage()), (email, c) => Task.FromResult(c.Kind == ChoiceKind.Send ? Send(email) : After.Stay));
                return After.ShowAgain;
            });
        }

        /// <summary>Hands the message to the mail app and leaves the page; an empty message gives a toast and stays.</summary>
        private After Send(IEmailPage page)
        {
            // A blank or whitespace-only message is refused, while a missing subject is sent as
            // empty.
            if (string.IsNullOrWhiteSpace(page.Message))
            {
                _toast.Show("Please write a message");
                return After.Stay;
            }
            // App and OS versions are appended below a separator line so replies can be matched to
            // the sender's setup.
            string body = $"{page.Message}\n\n--\nApp version: {_platformInfo.AppVersion}\nOS version: {_platformInfo.OsVersion}";
            _externalApps.SendEmail(SupportEmail, page.Subject ?? "", body);
            return After.Leave;
        }
    }
}
