/*
 * Raw pixels that an image factory loads and saves; the Android factory supports neither.
 */
namespace Widgets.Core
{
    public class ImagePixels
    {
    }
}
