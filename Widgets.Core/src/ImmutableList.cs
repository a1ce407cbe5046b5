/*
 * A read-only list that is never changed once made: edits build a new list. Tuples of two, three
 * or four items convert to it, so a container's children can be assigned as (a, b, c).
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Widgets.Core
{
    public class ImmutableList<T> : IReadOnlyList<T>
    {
        public static readonly ImmutableList<T> Empty = new ImmutableList<T>(new T[0]);

        private readonly T[] _items;

        internal ImmutableList(T[] items)
        {
            _items = items;
        }

        public int Count => _items.Length;

        public T this[int index] => _items[index];

        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)_items).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public static implicit operator ImmutableList<T>((T, T) items) => new ImmutableList<T>(new[] { items.Item1, items.Item2 });

        public static implicit operator ImmutableList<T>((T, T, T) items) => new ImmutableList<T>(new[] { items.Item1, items.Item2, items.Item3 });

        public static implicit operator ImmutableList<T>((T, T, T, T) items) => new ImmutableList<T>(new[] { items.Item1, items.Item2, items.Item3, items.Item4 });
    }

    public static class ImmutableList
    {
        public static ImmutableList<T> ToImmutableList<T>(this IEnumerable<T> items) => new ImmutableList<T>(items.ToArray());
    }
}
