/*
 * Shows one root widget; no key is needed because there is a single window.
 */
namespace Widgets.Core
{
    public interface ISingleWindowHost
    {
        void ShowWindow(RootWidget content);
    }
}
