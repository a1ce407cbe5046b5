/*
 * Holds the single app object that builds the platform services, repositories, theme and bookshelf
 * controller, then hands control to MainStoryboard and serves as its IPageActivator. Init awaits
 * the storyboard run, finishes the current activity, and in its finally block unhooks the
 * permission event, clears subscriptions and drops activity references so a later Init can start
 * over. Pages are shown through ActivatePage, which themes the page, records it as active and
 * shows its window. Both the active page and the book count drive UpdateBookshelfCounter.
 * WindowManager2 calls StartActivity to display a root view, and the RootWidgetViewActivity it
 * launches reports back through SetActivity, which finishes the previous activity.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Widgets.Core;
using Widgets.Droid;
using ImageFactory = Widgets.Droid.ImageFactory;
using ITheme = Widgets.Core.ITheme;
using IImageFactory = Widgets.Core.IImageFactory;
using WindowManager2 = Widgets.Droid.WindowManager2;
using CameraWidgetModule = Widgets.Camera.Droid.CameraWidgetModule;
using BrowserWidgetModule = Widgets.Browser.Droid.BrowserWidgetModule;
using ToastService = Services.ToastService;

namespace BraleNia
{
    internal class MyApp : IPageActivator
    {
        /// <summary>
        /// True from the start of Init until the storyboard run ends, whether it completes or
        /// throws.
        /// </summary>
        public bool Initialized { get; private set; }
        private readonly Services.ActivityProvider _activityProvider = new Services.ActivityProvider();
        private Services.ExternalAppService _externalAppService;
        private Services.CameraPermissionService _cameraPermissionService;

        internal MainStoryboard _storyboard;
        private IImageFactory _imageFactory;
        private FontRepository _fontRepository;
        private ImageRepository _imageRepository;
        private ITheme _theme;
        private Context _appContext;
        private WindowManager2 _windowManager;
        private Activity _activity;
        /// <summary>
        /// Holds the last page passed to ActivatePage; null until the first page is activated.
        /// </summary>
        private readonly BindableValue<IPage> _activePageValue = new BindableValue<IPage>(null);

        private BookshelfModelController _bookshelfModelController;

        /// <summary>
        /// Private, so Shared is the only instance.
        /// </summary>
        private MyApp()
        { }

        /// <summary>
        /// async void, so the caller gets control back at the first incomplete await and cannot
        /// observe the run's completion.
        /// </summary>
        internal async void Init(StartUpActivity startUpActivity)
        {
            if (Initialized)
            {
                return;
            }

            // Set before any await, so a second call during a run returns at once instead of
            // building a second storyboard.
            Initialized = true;

            _appContext = startUpActivity.ApplicationContext;
            _activity = startUpActivity;
            _activityProvider.Activity = _activity;
            // Forwards permission results from any RootWidgetViewActivity to the provider; the
            // handler is removed in the finally block.
            RootWidgetViewActivity.OnRequestPermissionsResultEvent += _activityProvider.OnRequestPermissionsResult;

            // StartActivity is passed as the callback that takes a root View and puts it on
            // screen.
            _windowManager = new WindowManager2(_appContext, StartActivity);
            _imageFactory = new ImageFactory(_windowManager.ConfiguredContext);

            _fontRepository = new FontRepository(_imageFactory);
            _imageRepository = new ImageRepository(_imageFactory);
            _theme = new BraleniaTheme(_fontRepository);

            Widgets.Camera.Droid.CameraWidgetModule.Register(_windowManager.ViewFactory);
            Widgets.Browser.Droid.BrowserWidgetModule.Register(_windowManager.ViewFactory);

            _externalAppService = new Services.ExternalAppService(_appContext);
            _cameraPermissionService = new Services.CameraPermissionService(_activityProvider);
            Services.IToastService toastService = new ToastService(_appContext);
            Services.ICopyPasteService copyPasteService = new Services.CopyPasteService(_appContext);
            BraleNiaApiService apiService = new BraleNiaApiService();
            Services.IStorage storage = new Services.Storage();
            _bookshelfModelController = BookshelfHelper.CreateController();
            Services.IAnalyticsService analyticsService = new Services.AnalyticsService(_appContext);
            Services.IPlatformInfo platformInfo = new Services.PlatformInfo(null, _appContext);            
            Services.ISystemActionsService systemActionsService = new Services.SystemActionsService(Services.AndroidActivityService.Instance);

            _storyboard = new MainStoryboard(this, _externalAppService, _cameraPermissionService, toastService, copyPasteService, apiService, storage, _bookshelfModelController, analyticsService, systemActionsService, platformInfo);

            var subscriptions = new Widgets.Utils.CompositeDisposable();
            // Both subscriptions use the same handler, so the bubble refreshes when the count
            // changes and when a new page becomes active.
            WidgetUtils.Subscribe(_bookshelfModelController.BookCountValue, UpdateBookshelfCounter, subscriptions);
            WidgetUtils.Subscribe(_activePageValue, UpdateBookshelfCounter, subscriptions);

            try
            {
                await _storyboard.RunFromStart(CancellationToken.None);
                // Finishes whichever activity is current at this point, which SetActivity may have
                // changed during the run.
                _activityProvider.Activity.Finish();
            }
            finally
            {
                // Resetting the flag lets a later StartUpActivity run Init again from scratch.
                Initialized = false;
                RootWidgetViewActivity.OnRequestPermissionsResultEvent -= _activityProvider.OnRequestPermissionsResult;
                subscriptions.Clear();

                _appContext = null;
                _activity = null;
                _activityProvider.Activity = null;
            }
        }

        /// <summary>
        /// Copies the bookshelf count onto the active page's bubble; it does nothing before the
        /// first page is activated.
        /// </summary>
        private void UpdateBookshelfCounter()
        {
            IPage currentPage = _activePageValue.Value;
            if (currentPage == null)
                return;
            int count = _bookshelfModelController.BookCountValue.Value;
            // For example, a count of 3 gives "3", and a count of 0 gives null text.
            currentPage.BookshelfBubbleText = count == 0 ? null : count.ToString();
        }

        /// <summary>
        /// Reuses the current activity when it is already a RootWidgetViewActivity. Otherwise, for
        /// example while StartUpActivity is still current, the view is parked in NextRoot and a new
        /// RootWidgetViewActivity is launched, which picks the view up in its OnCreate.
        /// </summary>
        private void StartActivity(View rootWidgetView)
        {
            var rootWidgetViewActivity = GetActivity();

            if (rootWidgetViewActivity is RootWidgetViewActivity activity)
            {
                // The callback is set in both branches so a later RootWidgetViewActivity can
                // report itself back through SetActivity.
                RootWidgetViewActivity.SetCurrentActivityAction = SetActivity;

                activity._root = rootWidgetView;
                activity.SetContentView(rootWidgetView);
            }
            else
            {
                RootWidgetViewActivity.NextRoot = rootWidgetView;
                RootWidgetViewActivity.SetCurrentActivityAction = SetActivity;

                Intent intent = new Intent(rootWidgetViewActivity, typeof(RootWidgetViewActivity));
                intent.SetFlags(ActivityFlags.NoAnimation);
                rootWidgetViewActivity.StartActivity(intent);
            }
        }

        private Activity GetActivity()
        {
            return _activity;
        }

        /// <summary>
        /// Makes the given activity current and finishes the previous one; null or the same
        /// activity is ignored.
        /// </summary>
        private void SetActivity(Activity activity)
        {
            if (activity == null)
                return;

            if (_activity == activity)
            {
                return;
            }
            else if (_activity != null)
            {
                // Passing zero for both animations suppresses the transition as the old activity
                // closes.
                _activity.OverridePendingTransition(0, 0);
                _activity.Finish();
                _activity = null;
            }

            _activity = activity;
            _activityProvider.Activity = activity;
            // Keeps the view factory pointed at the same activity as the provider.
            _windowManager.ViewFactory.LastActivity = activity;
        }

        /// <summary>
        /// The single instance that StartUpActivity initializes.
        /// </summary>
        public static MyApp Shared = new MyApp();

        private T ActivatePage<T>(T page) where T : IPage
        {
            page.Root.Content.Theme = _theme;

            // Init subscribes UpdateBookshelfCounter to this value, so the bubble follows the
            // newly active page.
            _activePageValue.Value = page;

            _windowManager.ShowWindow(page.Root);

            return page;
        }

        public IFaqPage ActivateFaqPage()
        {
            // Every Activate method builds a fresh page with the shared image and font
            // repositories and passes it through ActivatePage.
            return ActivatePage(new FaqPage(_imageRepository, _fontRepository));
        }

        public ITutorialPage ActivateTutorial()
        {
            return ActivatePage(new TutorialPage(_imageRepository, _fontRepository));
        }

        public IHomePage ActivateHomePage()
        {
            return ActivatePage(new HomePage(_imageRepository, _fontRepository));
        }

        public ISellResultPage ActivateSellResultsPage()
        {
            return ActivatePage(new SellResultPage(_imageRepository, _fontRepository));
        }

        public IBuyResultPage ActivateBuyRentResultsPage()
        {
            return ActivatePage(new BuyResultPage(_imageRepository, _fontRepository));
        }

        public IContactPage ActivateContactPage()
        {
            return ActivatePage(new ContactPage(_imageRepository, _fontRepository));
        }

        public IEmailPage ActivateEmailPage()
        {
            return ActivatePage(new EmailPage(_imageRepository, _fontRepository));
        }

        public IBookshelfPage ActivateBookshelfPage()
        {
            return ActivatePage(new BookshelfPage(_imageRepository, _fontRepository));
        }

        public IVendorPage ActivateVendorPage()
        {
            return ActivatePage(new VendorPage(_imageRepository, _fontRepository));
        }
    }
}
