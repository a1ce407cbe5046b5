/*
 * Subscriptions that a view drops together: Clear disposes each one and empties the list.
 * Cts.NewCts cancels the previous source and stores a new one in its place.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Widgets.Utils
{
    public class CompositeDisposable
    {
        private readonly List<IDisposable> _disposables = new List<IDisposable>();

        public void Add(IDisposable disposable)
        {
            _disposables.Add(disposable);
        }

        public void Add(Action dispose)
        {
            Add(new ActionDisposable(dispose));
        }

        public void Clear()
        {
            var disposables = _disposables.ToArray();
            _disposables.Clear();
            foreach (var disposable in disposables)
                disposable.Dispose();
        }
    }

    internal class ActionDisposable : IDisposable
    {
        private Action _dispose;

        public ActionDisposable(Action dispose)
        {
            _dispose = dispose;
        }

        public void Dispose()
        {
            var dispose = _dispose;
            _dispose = null;
            dispose?.Invoke();
        }
    }

    public static class Cts
    {
        public static CancellationTokenSource NewCts(ref CancellationTokenSource cts)
        {
            cts?.Cancel();
            return cts = new CancellationTokenSource();
        }
    }
}
