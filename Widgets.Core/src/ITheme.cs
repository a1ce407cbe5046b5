/*
 * AWidget calls Apply with itself and its style id whenever its theme or style id changes.
 */
namespace Widgets.Core
{
    public interface ITheme
    {
        void Apply(AWidget widget, string styleId);
    }
}
