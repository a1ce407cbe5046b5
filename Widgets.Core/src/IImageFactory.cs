/*
 * Reads images and raw pixels from streams, writes pixels back and reports whether that succeeded,
 * and supplies default, stream-loaded or named fonts.
 */
using System.IO;

namespace Widgets.Core
{
    public interface IImage
    {
        int PixelWidth { get; }
        int PixelHeight { get; }
    }

    public interface IImageFactory
    {
        IImage FromStream(Stream stream);
        ImagePixels LoadImagePixels(Stream stream);
        bool SaveImagePixels(Stream stream, ImagePixels image);

        IFont GetDefaultFont();
        IFont LoadFont(Stream stream);
        IFont LoadFontByName(string name);
    }
}
