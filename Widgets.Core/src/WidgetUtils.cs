/*
 * Subscribe runs the handler at once and again on each change, and returns or collects the
 * subscription so that disposing it stops the handler.
 */
using System;
using Widgets.Utils;

namespace Widgets.Core
{
    public static class WidgetUtils
    {
        public static IDisposable Subscribe<T>(this BindableValue<T> self, Action action)
        {
            self.Changed += action;
            action();
            return new ActionDisposable(() => self.Changed -= action);
        }

        public static IDisposable Subscribe<T>(this BindableValue<T> self, Action<T> action)
        {
            return self.Subscribe(() => action(self.Value));
        }

        public static void Subscribe<T>(this BindableValue<T> self, Action action, CompositeDisposable disposables)
        {
            disposables.Add(self.Subscribe(action));
        }

        public static void Subscribe<T>(this BindableValue<T> self, Action<T> action, CompositeDisposable disposables)
        {
            disposables.Add(self.Subscribe(action));
        }
    }
}
