/*
 * Shows a WebBrowserWidget's content in a WebView with JavaScript turned on, treating the content
 * either as a URL to load or as an HTML string to render.
 */
using Android.Content;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using System;
using Widgets.Core;

namespace Widgets.Droid
{
    class WebBrowserWidgetView : WebView, IWidgetView
    {
        private readonly ViewFactory _factory;
        
        public View AndroidView => this;

        public AWidget Widget
        {
            get => WidgetValue.Value;
            set => WidgetValue.TrySetValue(value);
        }

        private readonly Utils.CompositeDisposable _disposables = new Utils.CompositeDisposable();

        public readonly BindableValue<WebBrowserWidget> WidgetValue = new BindableValue<WebBrowserWidget>();
        
        public WebBrowserWidgetView(ViewFactory factory) : base(factory.Context)
        {
            _factory = factory;
            // Starts at zero size until ApplyPosition sizes the view from its widget.
            LayoutParameters = new FrameLayout.LayoutParams(0, 0);
            Settings.JavaScriptEnabled = true;

            WidgetValue.Changed += OnWidgetChanged;
        }

        private void OnWidgetChanged()
        {
            // Drops the previous widget's subscriptions before binding the new one.
            _disposables.Clear();
            var widget = WidgetValue.Value;
            if (widget == null) return;
            
            this.BasicSubscriptions(widget, _factory, _disposables);
            WidgetUtils.Subscribe(widget.ContentValue, OnContentChanged, _disposables);
        }

        private void OnContentChanged(string content)
        {
            // Null, empty or whitespace-only content loads an empty page.
            if (string.IsNullOrWhiteSpace(content))
            {
                LoadData("", null, null);
                return;
            }
            
            // Absolute URIs are loaded as addresses. Anything else, such as "<p>hi</p>", is
            // rendered as UTF-8 HTML with no base URL.
            if(Uri.TryCreate(content, UriKind.Absolute, out _))
                LoadUrl(content);
            else
                LoadDataWithBaseURL(null, content, "text/html", "utf-8", null);
        }
    }
}
