/*
 * Stand-in for Android.Webkit and Android.Print. A WebView loads nothing from the network: it keeps
 * its URL history and calls its clients as a page load would (started, progress 100, finished).
 * A print job writes a line.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Host;
using Android.OS;

namespace Android.Webkit
{
    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }

        /// <summary>
        /// The setting is dropped; Android keeps it and only then calls OnCreateWindow, which this
        /// stub never calls.
        /// </summary>
        public void SetSupportMultipleWindows(bool support)
        {
        }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;

        public virtual void OnPageStarted(WebView view, string url, Graphics.Bitmap? favicon)
        {
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual bool OnCreateWindow(WebView view, bool isDialog, bool isUserGesture, Message resultMsg) => false;

        public virtual void OnCloseWindow(WebView window)
        {
        }

        public virtual void OnProgressChanged(WebView view, int newProgress)
        {
        }
    }

    public class WebView : Views.View
    {
        private readonly List<string> _history = new List<string>();
        private int _index = -1;
        private WebViewClient _client = new WebViewClient();
        private WebChromeClient _chromeClient = new WebChromeClient();

        public WebView(Context? context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();
        public string? Url => _index >= 0 ? _history[_index] : null;

        public void SetWebViewClient(WebViewClient client) => _client = client;

        public void SetWebChromeClient(WebChromeClient client) => _chromeClient = client;

        public void LoadUrl(string url)
        {
            _history.RemoveRange(_index + 1, _history.Count - _index - 1);
            _history.Add(url);
            _index++;
            Load();
        }

        /// <summary>
        /// Mime type and encoding are ignored, where Android uses them to read the data.
        /// </summary>
        public void LoadData(string data, string? mimeType, string? encoding) => LoadUrl("data:," + data);

        public void LoadDataWithBaseURL(string? baseUrl, string data, string? mimeType, string? encoding, string? historyUrl) =>
            LoadUrl(historyUrl ?? "about:blank");

        public bool CanGoBack() => _index > 0;

        public bool CanGoForward() => _index < _history.Count - 1;

        public void GoBack()
        {
            if (CanGoBack())
            {
                _index--;
                Load();
            }
        }

        public void GoForward()
        {
            if (CanGoForward())
            {
                _index++;
                Load();
            }
        }

        public void Reload() => Load();

        /// <summary>
        /// Does nothing and never calls resultCallback; Android runs the script in the page and
        /// passes its result to the callback.
        /// </summary>
        public void EvaluateJavascript(string script, IValueCallback? resultCallback)
        {
        }

        public Print.PrintDocumentAdapter CreatePrintDocumentAdapter(string documentName) => new Print.PrintDocumentAdapter(documentName);

        private void Load()
        {
            var url = Url!;
            AndroidHost.Post(() =>
            {
                _client.OnPageStarted(this, url, null);
                _chromeClient.OnProgressChanged(this, 100);
                _client.OnPageFinished(this, url);
            });
        }

        public class WebViewTransport : Java.Lang.Object
        {
            public WebView? WebView { get; set; }
        }
    }
}

namespace Android.Print
{
    public class PrintDocumentAdapter : Java.Lang.Object
    {
        public PrintDocumentAdapter(string documentName)
        {
            DocumentName = documentName;
        }

        public string DocumentName { get; }
    }

    public class PrintAttributes : Java.Lang.Object
    {
        public class Builder
        {
            public PrintAttributes Build() => new PrintAttributes();
        }
    }

    public class PrintManager : Java.Lang.Object
    {
        /// <summary>
        /// Only logs the job; Android's Print returns a PrintJob and opens the system print dialog.
        /// </summary>
        public void Print(string printJobName, PrintDocumentAdapter documentAdapter, PrintAttributes? attributes) =>
            AndroidHost.Log($"[print] {printJobName}: {documentAdapter.DocumentName}");
    }
}
