/*
 * A container's context menu; the menus hold no items yet.
 */
namespace Widgets.Core
{
    public class MenuItem
    {
    }
}
