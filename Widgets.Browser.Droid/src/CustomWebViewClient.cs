/*
 * Forwards a web view's loading events to three delegates given at construction.
 * ShouldOverrideUrlLoading returns the delegate's answer, and true keeps the web view from loading
 * that URL itself. The page-started and page-finished delegates run before the base handlers.
 */
using System;
using Android.Graphics;
using Android.Webkit;

namespace Widgets.Browser.Droid
{
	class CustomWebViewClient : WebViewClient
	{
		private readonly Func<string, bool> _shouldOverrideUrlLoading;
		private readonly Action<string> _onPageStarted;
		private readonly Action<string> _onPageFinished;

		public CustomWebViewClient(Func<string, bool> shouldOverrideUrlLoading, Action<string> onPageStarted, Action<string> onPageFinished)
		{
			_shouldOverrideUrlLoading = shouldOverrideUrlLoading;
			_onPageStarted = onPageStarted;
			_onPageFinished = onPageFinished;
		}

		public override bool ShouldOverrideUrlLoading(WebView view, string url)
		{
			return _shouldOverrideUrlLoading(url);
		}

		public override void OnPageStarted(WebView view, string url, Bitmap favicon)
		{
			_onPageStarted(url);
			base.OnPageStarted(view, url, favicon);
		}

		public override void OnPageFinished(WebView view, string url)
		{
			_onPageFinished(url);
			base.OnPageFinished(view, url);
		}
	}
}
