/*
 * Stand-in for Android.Widget and Android.Text: frame and scroll layouts, text views and edit
 * texts, and toasts. A text change raises TextChanged; a text view measures its text at half its
 * text size a character; a toast writes a line.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Host;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context? context) : base(context)
        {
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context? context) : base(context)
        {
        }

        public override bool OnTouchEvent(MotionEvent e) => true;
    }

    public class TextView : View
    {
        private string _text = "";

        public TextView(Context? context) : base(context)
        {
        }

        public event EventHandler<TextChangedEventArgs>? TextChanged;

        public string Text
        {
            get => _text;
            set
            {
                var text = value ?? "";
                if (text == _text)
                    return;
                _text = text;
                TextChanged?.Invoke(this, new TextChangedEventArgs(text));
            }
        }

        public string? Hint { get; set; }
        public GravityFlags Gravity { get; set; }
        public InputTypes InputType { get; set; }
        public TextUtils.TruncateAt? Ellipsize { get; set; }

        /// <summary>In pixels; the setter takes scaled pixels, as Android's does.</summary>
        public float TextSize
        {
            get => TextSizePx;
            set => TextSizePx = value * AndroidHost.Density;
        }

        private float TextSizePx { get; set; } = 14 * AndroidHost.Density;

        /// <summary>
        /// Any unit but Px is multiplied by the density, so points, inches and millimetres come out
        /// as dp would; Android converts each unit by its own rule.
        /// </summary>
        public void SetTextSize(Util.ComplexUnitType unit, float size) => TextSizePx = unit == Util.ComplexUnitType.Px ? size : size * AndroidHost.Density;

        public void SetTypeface(Typeface? typeface, TypefaceStyle style)
        {
        }

        /// <summary>
        /// The colour is ignored; Android draws the text in it.
        /// </summary>
        public void SetTextColor(Color color)
        {
        }

        public void SetHintTextColor(Color color)
        {
        }

        public void SetMaxLines(int maxLines)
        {
        }

        public void SetSingleLine(bool singleLine)
        {
        }

        public void SelectAll()
        {
        }

        protected override PointF WrapSize() => new PointF(_text.Length * TextSizePx / 2, TextSizePx * 1.25f);
    }

    public class EditText : TextView
    {
        public EditText(Context? context) : base(context)
        {
            Focusable = true;
            Clickable = true;
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public class Toast : Java.Lang.Object
    {
        private readonly string _text;

        private Toast(string text)
        {
            _text = text;
        }

        /// <summary>
        /// Context and duration are ignored; Android shows the toast for a short or long time.
        /// </summary>
        public static Toast MakeText(Context? context, string text, ToastLength duration) => new Toast(text);

        public void Show() => AndroidHost.Log($"[toast] {_text}");
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassText = 1,
        ClassPhone = 3,
        TextVariationEmailAddress = 32,
        TextVariationPassword = 128,
        TextFlagMultiLine = 131072,
    }

    public static class TextUtils
    {
        public enum TruncateAt
        {
            End,
            Marquee,
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
