/*
 * Shows a RootWidget inside a FrameLayout. When the bound widget changes, the old subscriptions
 * and children are dropped, the widget gets the current pixel size in density units, and the view
 * subscribes to the widget's content so that one factory-made child view matches widget.Content.
 * Later layout size changes reach the widget through Post, and only while that widget is still the
 * one bound.
 */
using Widgets.Core;
using Widgets.Utils;
using Android.Views;
using Android.Widget;

namespace Widgets.Droid
{
    public class RootWidgetView : FrameLayout
    {
        private readonly ViewFactory _factory;

        public View AndroidView => this;
        public RootWidget Widget { get => WidgetValue.Value; set => WidgetValue.Value = value; }
        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        public readonly BindableValue<RootWidget> WidgetValue = new BindableValue<RootWidget>(null);

        internal RootWidgetView(ViewFactory factory) : base(factory.Context)
        {
            _factory = factory;
            WidgetValue.Changed += OnWidgetChanged;
        }

        private void OnWidgetChanged()
        {
            _disposables.Clear();

            // Clear children
            this.ReturnViewChildren(_factory);

            var widget = WidgetValue.Value;
            if (widget == null)
                return;

            var width = Width;
            var height = Height;
            if (width > 0 && height > 0)
            {
                // Width and height are in pixels, and dividing by the factory's Density gives the
                // widget's units: 1080 px at density 3 gives 360. While the layout is still
                // unmeasured (size 0) this step is skipped, and OnSizeChanged supplies the size
                // later.
                widget.Size = (width / _factory.Density, height / _factory.Density);
            }

            // Подписка, что изменился контент у виджета
            widget.ContentValue.Changed += OnWidgetContentChanged;
            // Kept in _disposables so that the next widget change, which clears them first,
            // unhooks this widget's content handler.
            _disposables.Add(() => widget.ContentValue.Changed -= OnWidgetContentChanged);
            OnWidgetContentChanged();
        }

        private void OnWidgetContentChanged()
        {
            // Clear
            this.ReturnViewChildren(_factory);

            var widget = WidgetValue.Value;
            if (widget == null || widget.Content == null)
                return;

            // Create и set new
            var viewContent = _factory.GetView(widget.Content);
            AddView(viewContent.AndroidView);
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            var widget = WidgetValue.Value;
            if (widget == null)
                return;

            // Post because required override SetMinimumWidth()
            Post(() =>
            {
                try
                {
                    // The widget captured at resize time may have been replaced before the posted
                    // action runs, and a replaced widget is left untouched.
                    if (widget != WidgetValue.Value)
                        return;
                    widget.Size = (w / _factory.Density, h / _factory.Density);
                }
                catch (System.Exception)
                {
                }
            });
        }
    }
}
