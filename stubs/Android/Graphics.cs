/*
 * Stand-in for Android.Graphics and Android.Graphics.Drawables: colors, paints, paths, canvases
 * and bitmaps. Nothing is drawn; a bitmap is decoded by SkiaSharp, so it has its real size and
 * pixels.
 */
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a)
        {
            (R, G, B, A) = ((byte)r, (byte)g, (byte)b, (byte)a);
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public static Color Transparent => new Color(0, 0, 0, 0);
        public static Color Gray => new Color(136, 136, 136, 255);
    }

    [Flags]
    public enum PaintFlags
    {
        None = 0,
        AntiAlias = 1,
        FilterBitmap = 2,
        Dither = 4,
    }

    public enum TypefaceStyle
    {
        Normal = 0,
    }

    public enum Format
    {
        Rgba8888 = 1,
    }

    public enum ImageFormatType
    {
        Nv21 = 17,
    }

    public static class ImageFormat
    {
        /// <summary>
        /// Returns 12 for every format. Android gives 12 for NV21 but other values for other
        /// formats, and -1 for unknown ones.
        /// </summary>
        public static int GetBitsPerPixel(ImageFormatType format) => 12;
    }

    public class PointF
    {
        public PointF(float x, float y)
        {
            (X, Y) = (x, y);
        }

        public float X { get; }
        public float Y { get; }
    }

    public class Point : Java.Lang.Object
    {
        public Point(int x, int y)
        {
            (X, Y) = (x, y);
        }

        public int X { get; }
        public int Y { get; }
    }

    public class Rect
    {
        public Rect(int left, int top, int right, int bottom)
        {
        }
    }

    public class RectF
    {
        public RectF(float left, float top, float right, float bottom)
        {
        }
    }

    public class Typeface : Java.Lang.Object
    {
        public static Typeface CreateFromFile(string path) => new Typeface();

        /// <summary>
        /// Reads no asset and never fails. Android throws when the asset font cannot be found.
        /// </summary>
        public static Typeface CreateFromAsset(Content.Res.AssetManager assets, string path) => new Typeface();
    }

    public class Paint : Java.Lang.Object
    {
        public Paint()
        {
        }

        public Paint(PaintFlags flags)
        {
            Flags = flags;
        }

        public Color Color { get; set; }
        public float StrokeWidth { get; set; }
        public float TextSize { get; set; }
        public Align? TextAlign { get; set; }
        public PaintFlags Flags { get; set; }
        public bool AntiAlias { get; set; }
        public bool FilterBitmap { get; set; }
        public bool Dither { get; set; }

        public void SetStyle(Style style)
        {
        }

        public void SetTypeface(Typeface? typeface)
        {
        }

        /// <summary>
        /// Fixed ratios of TextSize, not real font metrics: size 20 gives Top -20 and Bottom 5.
        /// </summary>
        public FontMetrics GetFontMetrics() => new FontMetrics { Top = -TextSize, Bottom = TextSize / 4 };

        /// <summary>
        /// Estimates the width as half the text size per character: 4 characters at size 20 measure
        /// 40. Android measures the actual glyph widths.
        /// </summary>
        public float MeasureText(string text, int start, int end) => (end - start) * TextSize / 2;

        public class FontMetrics
        {
            public float Top;
            public float Bottom;
        }

        public class Style
        {
            public static readonly Style Fill = new Style();
            public static readonly Style Stroke = new Style();
        }

        public class Align
        {
            public static readonly Align Left = new Align();
        }
    }

    public class Path : Java.Lang.Object
    {
        public void MoveTo(float x, float y)
        {
        }

        public void LineTo(float x, float y)
        {
        }

        public void ArcTo(float left, float top, float right, float bottom, float startAngle, float sweepAngle, bool forceMoveTo)
        {
        }

        public void Close()
        {
        }
    }

    public static class PorterDuff
    {
        public enum Mode
        {
            Clear,
        }
    }

    public class Canvas : Java.Lang.Object
    {
        public void DrawColor(Color color, PorterDuff.Mode mode)
        {
        }

        public void DrawPath(Path path, Paint paint)
        {
        }

        public void DrawRect(Rect rect, Paint paint)
        {
        }

        public void DrawBitmap(Bitmap bitmap, Rect src, RectF dst, Paint paint)
        {
        }
    }

    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(SKBitmap pixels)
        {
            Pixels = pixels;
        }

        internal SKBitmap Pixels { get; }
        public int Width => Pixels.Width;
        public int Height => Pixels.Height;
    }

    public static class BitmapFactory
    {
        public static Bitmap? DecodeStream(Stream? stream)
        {
            var pixels = stream == null ? null : SKBitmap.Decode(stream);
            return pixels == null ? null : new Bitmap(pixels);
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }
}
