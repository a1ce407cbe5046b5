/*
 * Wraps a non-null Android Bitmap as an image and reports its pixel size.
 */
using System;
using Widgets.Core;
using Android.Graphics;

namespace Widgets.Droid
{
    internal class Image : IImage
    {
        public readonly Bitmap Bitmap;
        public int PixelWidth => Bitmap.Width;
        public int PixelHeight => Bitmap.Height;

        public Image(Bitmap bitmap)
        {
            Bitmap = bitmap ?? throw new ArgumentNullException(nameof(bitmap));
        }
    }
}
