/*
 * A font measures text at a given size and returns its width and height.
 */
namespace Widgets.Core
{
    public interface IFont
    {
        (float W, float H) MeasureText(string text, float size);
    }

    public enum TextAlignment { Start, Center, End, Stretch }
}
