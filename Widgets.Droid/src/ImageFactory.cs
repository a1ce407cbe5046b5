/*
 * Creates images and fonts for Android: it decodes bitmaps from streams and builds typefaces from
 * streams, from app assets or from the system default. The default font is created once, with a
 * null typeface, and the same instance is returned on every call.
 */
using System;
using System.IO;
using Widgets.Core;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;

namespace Widgets.Droid
{
    public class ImageFactory : IImageFactory
    {
        private readonly string _cacheDir;
        private readonly AssetManager _assets;
        private readonly Font _defaultFont;
        private readonly Context _context;

        public ImageFactory(Context context)
        {
            _context = context;
            _cacheDir = context.CacheDir.AbsolutePath;
            _assets = context.Assets;
            _defaultFont = new Font(null, context);
        }

        public IImage FromStream(Stream stream)
        {
            // When the stream cannot be decoded, null is returned instead of an image.
            var bitmap = BitmapFactory.DecodeStream(stream);
            if (bitmap == null)
                return null;
            return new Image(bitmap);
        }

        public ImagePixels LoadImagePixels(Stream stream)
        {
            throw new NotSupportedException();
        }

        public bool SaveImagePixels(Stream stream, ImagePixels image)
        {
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// The font data is copied into a file with a fixed name in the app cache directory,
        /// because Typeface.CreateFromFile reads from a path. The file is deleted before writing
        /// and again after loading, and errors from either delete are ignored.
        /// </summary>
        public IFont LoadFont(Stream stream)
        {
            var tempFilename = $"{_cacheDir}/font-8738rtgfksdgof23478.ttf";
            try { System.IO.File.Delete(tempFilename); } catch { }
            using (var file = System.IO.File.OpenWrite(tempFilename))
            {
                stream.CopyTo(file);
            }
            var typeface = Typeface.CreateFromFile(tempFilename);
            try { System.IO.File.Delete(tempFilename); } catch { }
            return new Font(typeface, _context);
        }

        public IFont GetDefaultFont() => _defaultFont;

        /// <summary>
        /// Each call creates a new Font. The name is a path inside the app's assets.
        /// </summary>
        public IFont LoadFontByName(string name)
        {
            return new Font(Typeface.CreateFromAsset(_assets, name), _context);
        }
    }
}
