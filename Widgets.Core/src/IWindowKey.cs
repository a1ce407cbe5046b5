/*
 * Names a window of a multi-window host; AbstractWindowKey gives keys their equality.
 */
namespace Widgets.Core
{
    public interface IWindowKey
    {
    }
}
