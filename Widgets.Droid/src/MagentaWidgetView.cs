/*
 * Binds a widget with only the basic subscriptions and draws its whole area as a solid magenta
 * rectangle. The widget's own content is not drawn.
 */
using System;
using Widgets.Core;
using Widgets.Utils;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace Widgets.Droid
{
    internal class MagentaWidgetView : View, IWidgetView
    {
        private readonly ViewFactory _factory;

        public View AndroidView => this;
        public AWidget Widget { get => WidgetValue.Value; set => WidgetValue.Value = value; }
        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        public readonly BindableValue<AWidget> WidgetValue = new BindableValue<AWidget>(null);

        private readonly Paint _paint = new Paint();

        public MagentaWidgetView(ViewFactory factory) : base(factory.Context)
        {
            _factory = factory;
            LayoutParameters = new FrameLayout.LayoutParams(0, 0);
            WidgetValue.Changed += OnWidgetChanged;
        }

        private void OnWidgetChanged()
        {
            _disposables.Clear();

            var widget = WidgetValue.Value;
            if (widget == null)
                return;

            this.BasicSubscriptions(widget, _factory, _disposables);
        }

        /// <summary>
        /// The flags are reset before the drawing flags are set again, so the reused Paint starts
        /// from the same state on each draw.
        /// </summary>
        private Paint PrepareFillPaint(RgbaColor color)
        {
            _paint.Color = color.ToAndroidColor();
            _paint.SetStyle(Paint.Style.Fill);
            _paint.TextAlign = Paint.Align.Left;
            _paint.Flags = PaintFlags.None;
            _paint.AntiAlias = true;
            _paint.FilterBitmap = true;
            _paint.Dither = true;
            return _paint;
        }

        protected override void OnDraw(Canvas canvas)
        {
            PrepareFillPaint(RgbaColors.Magenta);
            // The rectangle covers the full measured pixel size of the view.
            canvas.DrawRect(new Rect(0, 0, Width, Height), _paint);
        }
    }
}
