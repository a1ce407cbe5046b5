/*
 * Shows a root widget in the window identified by an IWindowKey.
 */
namespace Widgets.Core
{
    public interface IMultiWindowHost
    {
        void ShowWindow(IWindowKey key, RootWidget content);
    }
}
