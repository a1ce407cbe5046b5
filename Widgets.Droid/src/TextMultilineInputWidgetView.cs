/*
 * Binds a TextMultilineInputWidget to an Android EditText in both directions. Setting the widget,
 * through Widget or WidgetValue, rebuilds every subscription: hint, text, text size, color, font
 * and input type are applied at once and again on each change, and the widget's clear-focus,
 * request-focus and select-all callbacks drive the view. Text the user types flows back into
 * widget.Text, and _textUpdateBlocked keeps that write from being pushed back into the view. All
 * subscriptions are held in _disposables, which is cleared before each rebind and whenever the
 * widget becomes null.
 */
using System;
using Widgets.Core;
using Widgets.Utils;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace Widgets.Droid
{
    internal class TextMultilineInputWidgetView : EditText, IWidgetView
    {
        private readonly ViewFactory _factory;

        public View AndroidView => this;
        /// <summary>
        /// The explicit cast lets null through, but assigning any other AWidget subtype throws
        /// InvalidCastException.
        /// </summary>
        public AWidget Widget { get => WidgetValue.Value; set => WidgetValue.Value = (TextMultilineInputWidget)value; }
        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        public readonly BindableValue<TextMultilineInputWidget> WidgetValue = new BindableValue<TextMultilineInputWidget>(null);

        /// <summary>
        /// True only while a user edit is being copied into widget.Text, so that OnTextChanged does
        /// not assign Text again from inside the view's own TextChanged event.
        /// </summary>
        private bool _textUpdateBlocked;

        public TextMultilineInputWidgetView(ViewFactory factory) : base(factory.Context)
        {
            _factory = factory;
            LayoutParameters = new FrameLayout.LayoutParams(0, 0);
            Background = new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.Transparent);
            SetPadding(0, 0, 0, 0);
            InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextFlagMultiLine;
            Gravity = GravityFlags.Top | GravityFlags.Left;
            SetMaxLines(100);

            TextChanged += TextMultilineInputWidgetView_TextChanged;
            KeyPress += TextMultilineInputWidgetView_KeyPress;
            WidgetValue.Changed += OnWidgetChanged;
        }

        private void TextMultilineInputWidgetView_KeyPress(object sender, View.KeyEventArgs e)
        {
            // Marks every key event as unhandled, so EditText still processes keys as usual.
            e.Handled = false;
        }

        private void TextMultilineInputWidgetView_TextChanged(object sender, TextChangedEventArgs e)
        {
            var widget = WidgetValue.Value;
            if (widget == null)
                return;
            try
            {
                // If setting widget.Text raises TextValue.Changed during this assignment,
                // OnTextChanged sees the flag and returns. The finally block clears the flag even
                // if a subscriber throws.
                _textUpdateBlocked = true;
                // String interpolation turns a null e.Text into an empty string, so widget.Text
                // never receives null from here.
                var text = $"{e.Text}";
                widget.Text = text;
            }
            finally
            {
                _textUpdateBlocked = false;
            }
        }

        private void OnWidgetChanged()
        {
            _disposables.Clear();

            var widget = WidgetValue.Value;
            if (widget == null)
                return;

            this.BasicSubscriptions(widget, _factory, _disposables);

            // Each of these Subscribe overloads runs its handler once with the current value and
            // then on every change, and adds the unsubscription to _disposables.
            widget.HintValue.Subscribe(OnHintChanged, _disposables);
            widget.TextValue.Subscribe(OnTextChanged, _disposables);
            widget.TextSizeValue.Subscribe(OnTextSizeChanged, _disposables);
            widget.TextColorValue.Subscribe(OnTextColorChanged, _disposables);
            widget.FontValue.Subscribe(OnFontChanged, _disposables);
            widget.InputTypeValue.Subscribe(OnInputTypeChanged, _disposables);
            // The result of each Add is stored so that clearing _disposables detaches the callback
            // from the old widget.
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
            if (_textUpdateBlocked)
                return;
            Text = value;
        }

        private void OnTextColorChanged(RgbaColor value)
        {
            SetTextColor(value.ToAndroidColor());
            SetHintTextColor(value.WithAlpha(127).ToAndroidColor());
        }
        
        private void OnFontChanged(IFont font)
        {
            // A null font gives a null typeface, and Android's SetTypeface then falls back to the
            // default typeface. Any IFont that is not a Font makes the cast throw.
            var typeface = ((Font)font)?.Typeface;
            SetTypeface(typeface, TypefaceStyle.Normal);
        }

        private void OnTextSizeChanged(float value)
        {
            TextSize = value;
        }

        /// <summary>
        /// Only Normal and unknown values keep TextFlagMultiLine as set in the constructor.
        /// Password, Numeric and Email replace InputType without it, and Numeric uses the phone
        /// class.
        /// </summary>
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
                default:
                    InputType = InputTypes.ClassText | InputTypes.TextFlagMultiLine;
                    break;
            }
        }

        private void OnClearFocusCallback()
        {
            ClearFocus();
            // An exception while hiding the soft keyboard is swallowed, so focus is still cleared
            // and the callback never throws.
            try
            {
                if (Context.GetSystemService(Context.InputMethodService) is Android.Views.InputMethods.InputMethodManager imm)
                {
                    imm.HideSoftInputFromWindow(WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
                }
            }
            catch
            {
            }
        }

        private void OnRequestFocusCallback()
        {
            RequestFocus();
            try
            {
                if (Context.GetSystemService(Context.InputMethodService) is Android.Views.InputMethods.InputMethodManager imm)
                {
                    // ShowFlags.Implicit marks this as an implicit request to show the keyboard,
                    // not one made directly by the user.
                    imm.ShowSoftInput(this, Android.Views.InputMethods.ShowFlags.Implicit);
                }
            }
            catch
            {
            }
        }

        private void OnSelectAllCallback()
        {
            SelectAll();
        }
    }
}
