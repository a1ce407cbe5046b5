/*
 * Adds an action under a menu path of string segments and returns an IDisposable.
 */
using System;

namespace Widgets.Core
{
    public interface IMenuManager
    {
        IDisposable AddMenu(string[] path, Action action);
    }
}
