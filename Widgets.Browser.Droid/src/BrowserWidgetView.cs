/*
 * Shows a BrowserWidget model as a stack of Android WebViews inside a FrameLayout. Assigning a
 * widget resets its state, subscribes to URL changes and the back, forward, reload and print
 * callbacks, and keeps each subscription in one disposable set that is cleared on the next
 * assignment. A URL change drops every child and loads the URL into one fresh WebView. Pop-up
 * windows opened by a user gesture are added as further children, and the last child always counts
 * as the active view. Progress, page-start, page-finish and navigation events from the two client
 * objects are written back onto the widget.
 */
using Android.Content;
using Android.OS;
using Android.Print;
using Android.Webkit;
using Android.Widget;
using System;
using Widgets.Utils;
using Widgets.Core;
using Widgets.Droid;
using static Android.Manifest;

namespace Widgets.Browser.Droid
{
	public class BrowserWidgetView : FrameLayout, IWidgetView
	{
		private readonly ViewFactory _factory;
		/// <summary>
		/// Holds every subscription and cleanup action for the widget that is bound now; it is
		/// cleared whenever a new widget is assigned.
		/// </summary>
		private readonly CompositeDisposable _disposables = new CompositeDisposable();

		public readonly BindableValue<BrowserWidget> WidgetValue = new BindableValue<BrowserWidget>(null);

		public global::Android.Views.View AndroidView => this;

		public AWidget Widget
		{
			get { return WidgetValue.Value; }
			set { WidgetValue.Value = (BrowserWidget)value; }
		}


		public BrowserWidgetView(ViewFactory factory) : base(factory.Context)
		{
			_factory = factory;
			LayoutParameters = new LayoutParams(0, 0);

			WidgetValue.Changed += OnWidgetChanged;
		}

		private void OnWidgetChanged()
		{
			// Clearing first releases what was registered for the previous widget, even when the
			// new value is null.
			_disposables.Clear();
			var browser = WidgetValue.Value;
			if (browser == null)
			{
				return;
			}

			RemoveAllViews();

			// Resets the model's state to match an empty view, because no page has loaded yet.
			browser.CanGoBack = false;
			browser.Progress = 0;
			browser.CanPrint = true;

			ViewExtentions.BasicSubscriptions(this, browser, _factory, _disposables);

			browser.UrlValue.Subscribe(OnUrlChanged, _disposables);

			// Implement callbacks
			_disposables.Add(browser.GoBackCallback.Add(OnGoBackCallback));
			_disposables.Add(browser.GoForwardCallback.Add(OnGoForwardCallback));
			_disposables.Add(browser.ReloadCallback.Add(OnReloadCallback));
			_disposables.Add(browser.PrintCallback.Add(OnPrintCallback));

			// Registered last, so clearing the set also removes the WebViews that belonged to this
			// widget.
			_disposables.Add(() =>
			{
				RemoveAllViews();
			});
		}

		private bool TryGetWidget(out BrowserWidget browser)
		{
			browser = WidgetValue.Value;
			// Lets the WebView event handlers do nothing while no widget is bound.
			return browser != null;
		}


		private void OnGoBackCallback()
		{
			// Back first uses the top view's history. If that view has no history and a pop-up
			// sits above the main view, the page is asked to run window.close(), which reaches
			// OnCloseWindow and removes that pop-up.
			if (ActiveWebView?.CanGoBack() == true)
			{
				ActiveWebView.GoBack();
			}
			else if (ChildCount > 1)
			{
				ActiveWebView.EvaluateJavascript("window.close()", null);
			}
		}

		private void OnGoForwardCallback()
		{
			if (ActiveWebView?.CanGoForward() == true)
			{
				ActiveWebView.GoForward();
			}
		}

		private void OnReloadCallback()
		{
			if (ActiveWebView != null)
			{
				ActiveWebView.Reload();
			}
		}

		/// <summary>
		/// Every URL change throws away all views, pop-ups included, so navigation always starts
		/// from a single new WebView.
		/// </summary>
		private void OnUrlChanged()
		{
			if (TryGetWidget(out var browser))
			{
				var url = browser.UrlValue.Value;
				RemoveAllViews();
				CreateWebView();
				ActiveWebView.LoadUrl(url);
			}
		}

		private WebView ActiveWebView
		{
			get
			{
				int count = ChildCount;
				if (count == 0)
				{
					return null;
				}
				// Pop-ups are added on top, so the newest one is active. The result is null when
				// there are no children or when the top child is not a WebView.
				return GetChildAt(count - 1) as WebView;
			}
		}

		/// <summary>
		/// Serves both URL loads and pop-up creation; each new view goes on top of the stack.
		/// </summary>
		private WebView CreateWebView()
		{
			var webView = new WebView(_factory.LastActivity);
			webView.SetWebChromeClient(new CustomWebChromeClient(OnProgressChanged, CreateWebView, CloseWebView));
			webView.SetWebViewClient(new CustomWebViewClient(OnShouldOverrideUrlLoading, OnPageStarted, OnPageFinished));
			webView.Settings.DomStorageEnabled = true;
			webView.Settings.JavaScriptEnabled = true;
			webView.Settings.BuiltInZoomControls = true;
			webView.Settings.LoadWithOverviewMode = true;
			webView.Settings.UseWideViewPort = true;
			// Needed so that window.open from a page reaches OnCreateWindow.
			webView.Settings.SetSupportMultipleWindows(true);
			webView.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
			webView.SetLayerType(global::Android.Views.LayerType.Hardware, null);

			AddView(webView);
			return webView;
		}

		private void CloseWebView(WebView webView)
		{
			// Removes the given view even when it is not on top; a mismatch is only logged.
			if (webView != ActiveWebView)
			{
				Console.WriteLine("### CloseWebView - unexpected active webView");
			}

			RemoveView(webView);
		}

		private void OnPageStarted(string url)
		{
			if (TryGetWidget(out var browser))
			{
				browser.CurrentUrl = url;
				// Reflects only the top view's history, not whether a pop-up could be closed.
				browser.CanGoBack = ActiveWebView?.CanGoBack() == true;
			}
		}

		private void OnPageFinished(string url)
		{
			if (TryGetWidget(out var browser))
			{
				browser.CurrentUrl = url;
				browser.CanGoBack = ActiveWebView?.CanGoBack() == true;
			}
		}

		private bool OnShouldOverrideUrlLoading(string url)
		{
			if (TryGetWidget(out var browser))
			{
				// Returns true, which blocks the load, only when CanNavigateTo exists and returns
				// false. With no delegate, the comparison is null == false, which gives false, so
				// the load goes ahead.
				return browser.CanNavigateTo?.Invoke(url) == false;
			}
			return false;
		}

		private void OnProgressChanged(int newProgress)
		{
			if (TryGetWidget(out var browser))
			{
				browser.Progress = newProgress;
			}
		}

		private void OnPrintCallback()
		{
			// Any failure, such as a missing print service or no active view, is swallowed
			// silently.
			try
			{
				var printManager = _factory.LastActivity.GetSystemService(Context.PrintService) as PrintManager;
				var printAdapter = ActiveWebView.CreatePrintDocumentAdapter("Web page");
				var attributes = new PrintAttributes.Builder().Build();
				printManager.Print("Print web page", printAdapter, attributes);
			}
			catch (Exception)
			{
			}
		}
	}

	/// <summary>
	/// Forwards progress, new-window and close-window events to the delegates supplied by
	/// BrowserWidgetView.
	/// </summary>
	class CustomWebChromeClient : WebChromeClient
	{
		private readonly Action<int> _onProgressChanged;
		private readonly Func<WebView> _createWebView;
		private readonly Action<WebView> _closeWebView;

		public CustomWebChromeClient(Action<int> onProgress, Func<WebView> createWebView, Action<WebView> closeWebView)
		{
			_onProgressChanged = onProgress;
			_createWebView = createWebView;
			_closeWebView = closeWebView;
		}

		public override bool OnCreateWindow(WebView view, bool isDialog, bool isUserGesture, Message resultMsg)
		{
			// Returning false refuses the window, so pop-ups opened by script without a user
			// gesture are not created.
			if (!isUserGesture)
			{
				return false;
			}

			// Catch new windows
			var newView = _createWebView();
			((WebView.WebViewTransport)resultMsg.Obj).WebView = newView;
			// Sending the message hands the newly stacked view back to WebView, which loads the
			// pop-up's content into it.
			resultMsg.SendToTarget();
			return true;
		}

		public override void OnCloseWindow(WebView window)
		{
			_closeWebView?.Invoke(window);
		}

		public override void OnProgressChanged(WebView view, int newProgress)
		{
			_onProgressChanged(newProgress);
			base.OnProgressChanged(view, newProgress);
		}
	}
}
