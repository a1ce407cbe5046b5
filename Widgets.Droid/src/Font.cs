/*
 * Wraps an Android typeface and measures text in widget units. Display density and the user's font
 * scale are read once, at construction. MeasureText2 measures with a Paint. MeasureText lays out a
 * reused, unattached TextView with no size limits and reads its measured size.
 */
using System;
using Widgets.Core;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Widgets.Droid
{
    internal class Font : IFont
    {
        public readonly Typeface Typeface;
        private readonly float _density;
        private readonly float _fontScale;
        private readonly Paint _paint = new Paint();
        private readonly TextView _textView;

        public Font(Typeface typeface, Context context)
        {
            Typeface = typeface;
            _density = context.Resources.DisplayMetrics.Density;
            _fontScale = context.Resources.Configuration.FontScale;
            _textView = new TextView(context)
            {
                LayoutParameters = new global::Android.Views.ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
            };
        }

        /// <summary>
        /// The width is the advance width of the text, and the height is the full span of the font
        /// metrics from top to bottom. For example, size 10 at density 2 sets a 20 px text size,
        /// and a width of 50 px is returned as 25.
        /// </summary>
        public (float width, float height) MeasureText2(string text, float size)
        {
            _paint.Flags = PaintFlags.None;
            _paint.AntiAlias = true;
            _paint.FilterBitmap = true;
            _paint.Dither = true;
            _paint.TextAlign = Paint.Align.Left;
            _paint.TextSize = size * _density;
            _paint.SetTypeface(Typeface);
            var metrics = _paint.GetFontMetrics();
            var h = metrics.Bottom - metrics.Top;
            return (_paint.MeasureText(text, 0, text.Length) / _density, h / _density);
        }

        public (float W, float H) MeasureText(string text, float size)
        {
            _textView.Text = text;
            _textView.SetTextSize(ComplexUnitType.Px, size * _density);
            _textView.SetTypeface(Typeface, TypefaceStyle.Normal);
            var widthMeasureSpec = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            var heightMeasureSpec = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            _textView.Measure(widthMeasureSpec, heightMeasureSpec);
            // The measured pixel size is multiplied by the font scale and divided by the density.
            // For example, a measured width of 60 px with font scale 1.5 and density 2 gives 45.
            return (_fontScale * _textView.MeasuredWidth / _density, _fontScale * _textView.MeasuredHeight / _density);
        }
    }
}
