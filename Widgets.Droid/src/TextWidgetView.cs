/*
 * Displays read-only text from a TextWidget in a TextView. Setting Widget triggers
 * OnWidgetChanged, which drops the subscriptions to the previous widget. It then subscribes to the
 * new widget's text, color, size, both alignments, line mode, ellipsizing and font, plus the
 * shared position, size and visibility handling. Most handlers read the current value from
 * WidgetValue rather than from a callback argument, so they need a widget to be bound when they
 * fire.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using Android.Widget;
using Widgets.Core;

namespace Widgets.Droid
{
    class TextWidgetView : TextView, IWidgetView
    {
        private readonly ViewFactory _factory;

        public View AndroidView => this;

        public AWidget Widget
        {
            get => WidgetValue.Value;
            set => WidgetValue.Value = (TextWidget)value;
        }

        private readonly Utils.CompositeDisposable _disposables = new Utils.CompositeDisposable();

        public readonly BindableValue<TextWidget> WidgetValue = new BindableValue<TextWidget>();

        public TextWidgetView(ViewFactory factory) : base(factory.Context)
        {
            _factory = factory;
            LayoutParameters = new FrameLayout.LayoutParams(0, 0);
            // The label takes no clicks or long clicks and has no touch listener attached.
            Clickable = false;
            LongClickable = false;
            SetOnTouchListener(null);
            Background = new ColorDrawable(Color.Transparent);
            SetPadding(0, 0, 0, 0);
            
            WidgetValue.Changed += OnWidgetChanged;
        }

        private void OnWidgetChanged()
        {
            // Detaches from the previous widget before binding the next one, so stale widgets
            // cannot change this view.
            _disposables.Clear();
            var widget = WidgetValue.Value;
            if (widget == null) return;

            this.BasicSubscriptions(widget, _factory, _disposables);

            WidgetUtils.Subscribe(widget.TextValue, OnTextChanged, _disposables);
            WidgetUtils.Subscribe(widget.TextColorValue, OnTextColorChanged, _disposables);
            WidgetUtils.Subscribe(widget.TextSizeValue, OnTextSizeChanged, _disposables);
            WidgetUtils.Subscribe(widget.HorizontalTextAlignmentValue, OnTextAlignChanged, _disposables);
            // Both alignment axes share one handler, which rebuilds the whole gravity whenever
            // either of them changes.
            WidgetUtils.Subscribe(widget.VerticalTextAlignmentValue, OnTextAlignChanged, _disposables);
            WidgetUtils.Subscribe(widget.MultilineValue, OnMultilineChanged, _disposables);
            WidgetUtils.Subscribe(widget.EllipsizeValue, OnEllipsizeChanged, _disposables);
            WidgetUtils.Subscribe(widget.FontValue, OnFontChanged, _disposables);
        }

        private void OnMultilineChanged(bool value)
        {
            // Multiline allows int.MaxValue lines; otherwise the view is limited to one line and
            // switched to single-line mode.
            SetMaxLines(value ? int.MaxValue : 1);
            SetSingleLine(!value);
        }

        private void OnEllipsizeChanged(bool value)
        {
            // With ellipsizing off, overflowing text is set to marquee rather than being cut with
            // an ellipsis.
            Ellipsize = value ? TextUtils.TruncateAt.End : TextUtils.TruncateAt.Marquee;
        }

        private void OnTextSizeChanged()
        {
            // Reads the size from the bound widget, which is the only source while its
            // subscription exists.
            TextSize = WidgetValue.Value.TextSize;
        }

        private void OnTextChanged()
        {
            Text = WidgetValue.Value.Text;
        }

        private void OnTextAlignChanged()
        {
            var textAlignHorizontal = WidgetValue.Value.HorizontalTextAlignment;
            var textAlignVertical = WidgetValue.Value.VerticalTextAlignment;

            // Starts from no flags and ORs in at most one horizontal and one vertical flag. For
            // example, horizontal End with vertical Center gives Right | CenterVertical. Stretch
            // is treated as Center on both axes, and a value not listed adds nothing for that
            // axis.
            GravityFlags gravity = 0;
            switch (textAlignHorizontal)
            {
                case TextAlignment.Start:
                    gravity |= GravityFlags.Left;
                    break;
                case TextAlignment.Center:
                case TextAlignment.Stretch:
                    gravity |= GravityFlags.Center;
                    break;
                case TextAlignment.End:
                    gravity |= GravityFlags.Right;
                    break;
            }
            
            switch (textAlignVertical)
            {
                case TextAlignment.End:
                    gravity |= GravityFlags.Bottom;
                    break;
                case TextAlignment.Center:
                case TextAlignment.Stretch:
                    gravity |= GravityFlags.CenterVertical;
                    break;
                case TextAlignment.Start:
                    gravity |= GravityFlags.Top;
                    break;
            }

            Gravity = gravity;
        }

        private void OnTextColorChanged()
        {
            SetTextColor(WidgetValue.Value.TextColor.ToAndroidColor());
        }

        private void OnFontChanged(IFont font)
        {
            var f = ((Font) font)?.Typeface;
            SetTypeface(f, TypefaceStyle.Normal);
        }
    }
}
