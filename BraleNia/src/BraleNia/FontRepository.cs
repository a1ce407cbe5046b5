/*
 * Takes the toolkit's default font once, at construction, and shares it.
 */
using Widgets.Core;

namespace BraleNia
{
    internal class FontRepository
    {
        public FontRepository(IImageFactory imageFactory)
        {
            DefaultFont = imageFactory.GetDefaultFont();
        }

        public IFont DefaultFont { get; }
    }
}
