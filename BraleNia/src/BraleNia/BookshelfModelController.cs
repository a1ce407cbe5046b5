/*
 * Keeps a bookshelf behind four storage delegates and publishes its size as a bindable count. Add
 * and Remove forward to the delegates and then re-read the whole list. The count is refreshed only
 * in the constructor, Add and Remove.
 */
using System;
using System.Collections.Generic;
using Widgets.Core;

namespace BraleNia
{
    internal class BookshelfModelController
    {
        private readonly Action<bsBook> _add;
        private readonly Action<string> _remove;
        private readonly Func<string, bool> _contains;
        private readonly Func<IReadOnlyList<bsBook>> _getAll;

        public BookshelfModelController(Action<bsBook> add, Action<string> remove, Func<string, bool> contains, Func<IReadOnlyList<bsBook>> getAll)
        {
            _add = add;
            _remove = remove;
            _contains = contains;
            _getAll = getAll;
            // getAll is called right here, so the storage behind it must be ready before this
            // controller is built.
            BookCountValue = new BindableValue<int>(getAll().Count);
        }

        /// <summary>The number of shelved books.</summary>
        public BindableValue<int> BookCountValue { get; }

        public void Add(bsBook book)
        {
            _add(book);
            // The count comes from a full re-read rather than from adding one, so adding a book
            // the storage already holds leaves it as the storage reports.
            BookCountValue.Value = _getAll().Count;
        }

        public void Remove(string isbn13)
        {
            _remove(isbn13);
            BookCountValue.Value = _getAll().Count;
        }

        public bool Contains(string isbn13)
        {
            return _contains(isbn13);
        }

        public IReadOnlyList<bsBook> GetAll()
        {
            return _getAll();
        }
    }
}
