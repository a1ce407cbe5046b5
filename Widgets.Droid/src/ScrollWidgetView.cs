/*
 * Shows a scroll widget's content inside an Android ScrollView and keeps the vertical scroll
 * position in step with the widget in both directions. The content view sits inside a wrapper
 * FrameLayout that matches the parent's width and wraps its height, and this wrapper is the
 * ScrollView's only child. A flag stops the scroll position that comes from the widget from being
 * written back into it.
 */
using Widgets.Core;
using Widgets.Utils;
using Android.Views;
using Android.Widget;

namespace Widgets.Droid
{
    internal class ScrollWidgetView : ScrollView, IWidgetView
    {
        private readonly ViewFactory _factory;
        private readonly FrameLayout _contentWrapperView;

        public View AndroidView => this;
        public AWidget Widget { get => WidgetValue.Value; set => WidgetValue.Value = (ScrollWidget)value; }
        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        public readonly BindableValue<ScrollWidget> WidgetValue = new BindableValue<ScrollWidget>(null);

        /// <summary>
        /// Set only while ScrollY is being assigned from the widget, so the OnScrollChanged call
        /// that follows does not write the same value back.
        /// </summary>
        private bool _scrollYUpdateBlocked;

        public ScrollWidgetView(ViewFactory factory) : base(factory.Context)
        {
            _factory = factory;
            LayoutParameters = new FrameLayout.LayoutParams(0, 0);

            _contentWrapperView = new FrameLayout(factory.Context);
            _contentWrapperView.LayoutParameters = new global::Android.Widget.FrameLayout.LayoutParams(
                LayoutParams.MatchParent, LayoutParams.WrapContent);
            AddView(_contentWrapperView);

            WidgetValue.Changed += OnWidgetChanged;
        }

        private void OnWidgetChanged()
        {
            _disposables.Clear();

            var widget = WidgetValue.Value;
            if (widget == null)
                return;

            this.BasicSubscriptions(widget, _factory, _disposables);

            widget.ContentValue.Subscribe(OnWidgetContentChanged, _disposables);
            try
            {
                _scrollYUpdateBlocked = true;
                // The widget's position is in widget units. For example, 100 at density 2 scrolls
                // to 200 px.
                ScrollY = (int)(widget.ScrollYValue.Value * _factory.Density);
            }
            finally
            {
                _scrollYUpdateBlocked = false;
            }
        }

        /// <summary>
        /// Old content views are returned to the factory before the new content's view is fetched
        /// and added. Null content leaves the wrapper empty.
        /// </summary>
        private void OnWidgetContentChanged()
        {
            // Clear
            _contentWrapperView.ReturnViewChildren(_factory);

            var widget = WidgetValue.Value;
            if (widget == null || widget.Content == null)
                return;

            // Create и set new
            _contentWrapperView.AddView(_factory.GetView(widget.Content).AndroidView);
        }

        protected override void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
            base.OnScrollChanged(l, t, oldl, oldt);
            if (_scrollYUpdateBlocked)
                return;
            var widget = WidgetValue.Value;
            if (widget == null)
                return;
            // Converts the pixel offset back to widget units. For example, t = 300 at density 2
            // stores 150.
            widget.ScrollYValue.Value = t / _factory.Density;
        }
    }
}
