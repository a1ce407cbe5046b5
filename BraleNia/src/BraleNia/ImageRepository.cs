using System;
using System.IO;
using Widgets.Core;

namespace BraleNia
{
    /// <summary>The images the pages use, read from PNG files embedded in this assembly; one that can't be read is null.</summary>
    internal class ImageRepository
    {
        private readonly IImageFactory _imageFactory;

        public ImageRepository(IImageFactory imageFactory)
        {
            _imageFactory = imageFactory;
            Logo = Load("logo.png");
        }

        public IImage Logo { get; }

        private IImage Load(string name)
        {
            try
            {
                using (Stream stream = typeof(ImageRepository).Assembly.GetManifestResourceStream(name))
                {
                    return stream == null ? null : _imageFactory.FromStream(stream);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
