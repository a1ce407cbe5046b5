/*
 * Shows a single-line editable text field bound to a TextInputWidget. Assigning Widget raises
 * WidgetValue.Changed, which drops the old subscriptions and subscribes to the new widget's hint,
 * text, size, color, input type, font and focus and select-all requests. Text typed by the user
 * flows back into widget.Text through TextChanged. A flag stops the text notification that follows
 * from writing the same text back into the view. Pressing Enter fires the widget's EditAccepted
 * event.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using Android.Widget;
using Widgets.Core;

namespace Widgets.Droid
{
    class TextInputWidgetView : EditText, IWidgetView
    {
        private readonly ViewFactory _factory;
        public View AndroidView => this;
        public AWidget Widget
        {
            get => WidgetValue.Value;
            // The cast throws for any widget that is not a TextInputWidget; null passes through
            // and unbinds the view.
            set => WidgetValue.Value = (TextInputWidget)value;
        }
        
        /// <summary>
        /// Holds every subscription to the currently bound widget, so one Clear detaches them all.
        /// </summary>
        private readonly Utils.CompositeDisposable _disposables = new Utils.CompositeDisposable();

        public readonly BindableValue<TextInputWidget> WidgetValue = new BindableValue<TextInputWidget>();
        /// <summary>
        /// True only while TextChanged is pushing user input into the widget.
        /// </summary>
        bool _textUpdateBlocked = false;

        public TextInputWidgetView(ViewFactory factory) : base(factory.Context)
        {
            _factory = factory;
            // Starts at zero size; ApplyPosition later sets the real pixel size from the widget
            // and density.
            LayoutParameters = new FrameLayout.LayoutParams(0, 0);
            SetMaxLines(1);
            // Replaces the stock EditText background so that only the text is drawn.
            Background = new ColorDrawable(Color.Transparent);
            SetPadding(0, 0, 0, 0);
            TextChanged += TextInputWidgetView_TextChanged;
            KeyPress += TextInputWidgetView_KeyPress;

            WidgetValue.Changed += OnWidgetChanged;
        }

        private void TextInputWidgetView_KeyPress(object sender, View.KeyEventArgs e)
        {
            // Only the Down action counts, so one press of Enter fires EditAccepted once and not
            // again on key up.
            if (e.KeyCode == Keycode.Enter && e.Event.Action == KeyEventActions.Down)
            {
                WidgetValue.Value?.EditAccepted.Fire();
            }

            // Leaving the event unhandled lets the EditText still process the key normally.
            e.Handled = false;
        }

        private void TextInputWidgetView_TextChanged(object sender, TextChangedEventArgs e)
        {
            var widget = WidgetValue.Value;
            if (widget == null) return;
            try
            {
                _textUpdateBlocked = true;
                // Concatenating with an empty string produces a string, and a null Text becomes
                // "".
                var value = e.Text + "";
                widget.Text = value;
            }
            finally
            {
                // The finally block resets the flag even if the widget's setter throws, so later
                // widget text changes are not ignored.
                _textUpdateBlocked = false;
            }
        }

        private void OnWidgetChanged()
        {
            // Clearing first detaches from the previous widget; without it, changes to the old
            // widget would still update this view.
            _disposables.Clear();
            var widget = WidgetValue.Value;
            if (widget == null) return;
            
            this.BasicSubscriptions(widget, _factory, _disposables);

            WidgetUtils.Subscribe(widget.HintValue, OnHintChanged, _disposables);
            WidgetUtils.Subscribe(widget.TextValue, OnTextChanged, _disposables);
            WidgetUtils.Subscribe(widget.TextSizeValue, OnTextSizeChanged, _disposables);
            WidgetUtils.Subscribe(widget.TextColorValue, OnTextColorChanged, _disposables);
            WidgetUtils.Subscribe(widget.InputTypeValue, OnInputTypeChanged, _disposables);
            WidgetUtils.Subscribe(widget.FontValue, OnFontChanged, _disposables);
            
            // Each Add returns a registration that is stored so the next Clear also removes these
            // callbacks.
            _disposables.Add(widget.ClearFocus.Add(OnClearFocusCallback));
            _disposables.Add(widget.RequestFocus.Add(OnRequestFocusCallback));
            _disposables.Add(widget.SelectAll.Add(OnSelectAllCallback));
        }

        private void OnHintChanged(string value)
        {
            Hint = value;
        }

        private void OnTextChanged(string value)
        {
            // Skips text that came from this view's own typing, because setting Text again would
            // re-raise TextChanged.
            if(_textUpdateBlocked) return;
            Text = value;
        }

        private void OnTextColorChanged(RgbaColor value)
        {
            SetTextColor(value.ToAndroidColor());
            // The hint uses the same color at alpha 127, roughly half of fully opaque 255.
            SetHintTextColor(value.WithAlpha(127).ToAndroidColor());
        }

        private void OnTextSizeChanged(float value)
        {
            TextSize = value;
        }

        private void OnFontChanged(IFont font)
        {
            // A null font gives a null typeface; any IFont that is not a Font makes the cast
            // throw.
            var f = ((Font) font)?.Typeface;
            SetTypeface(f, TypefaceStyle.Normal);
        }

        private void OnInputTypeChanged(TextInputWidget.InputTypes value)
        {
            switch (value)
            {
                case TextInputWidget.InputTypes.Password:
                    InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
                    break;
                case TextInputWidget.InputTypes.Numeric:
                    InputType = InputTypes.ClassPhone;
                    break;
                case TextInputWidget.InputTypes.Email:
                    InputType = InputTypes.TextVariationEmailAddress | InputTypes.ClassText;
                    break;
                case TextInputWidget.InputTypes.Normal:
                // Normal and any unlisted value fall back to plain text input.
                default:
                    InputType = InputTypes.ClassText;
                    break;
            }
        }

        private void OnClearFocusCallback()
        {
            ClearFocus();
            // Any exception from hiding the keyboard is ignored, so clearing focus still takes
            // effect.
            try
            {
                ((Android.Views.InputMethods.InputMethodManager)Context.GetSystemService(Context.InputMethodService)).HideSoftInputFromWindow(WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
            }
            catch { }
        }
        
        private void OnRequestFocusCallback()
        {
            RequestFocus();
            // Any exception from showing the keyboard is ignored once focus has been requested.
            try
            {
                ((Android.Views.InputMethods.InputMethodManager)Context.GetSystemService(Context.InputMethodService)).ShowSoftInput(this, Android.Views.InputMethods.ShowFlags.Implicit);
            }
            catch { }
        }
        private void OnSelectAllCallback()
        {
            SelectAll();
        }
    }
}
