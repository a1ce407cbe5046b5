/*
 * Keeps one in-memory bookshelf, loaded lazily from bookshelf.json in the personal folder, and
 * exposes it through four delegates handed to a BookshelfModelController. Reads work on the
 * in-memory list. Add and remove change that list and then rewrite the whole file as JSON.
 * CreateController must run before any delegate is called, because every delegate dereferences
 * _shelf.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Widgets.Core;

namespace BraleNia
{
    internal static class BookshelfHelper
    {
        /// <summary>
        /// Shared by every controller this class creates; it stays null until the first
        /// CreateController call and is never reloaded afterwards.
        /// </summary>
        private static bShelf _shelf = null;
        public static BookshelfModelController CreateController()
        {
            if (_shelf == null)
            {
                string filepath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "bookshelf.json");
                // Starts from an empty list, so a missing file gives an empty shelf; it is
                // replaced only when the file exists.
                _shelf = new bShelf { bsBook = new List<bsBook>() };
                if (File.Exists(filepath))
                {
                    _shelf = JsonConvert.DeserializeObject<bShelf>(System.IO.File.ReadAllText(filepath));
                }
            }
            // Each call returns a new controller, but all of them share the same _shelf.
            return new BookshelfModelController(BookshelfAdd, BookshelfRemove, BookshelfContains, BookshelfGetAll);
        }


        private static IReadOnlyList<bsBook> BookshelfGetAll()
        {
            // Returns the live list rather than a snapshot, so later adds and removes show through
            // to holders of this reference.
            return _shelf.bsBook;
        }

        private static bool BookshelfContains(string isbn13)
        {
            return _shelf.bsBook.Any(it => it.isbn13 == isbn13);
        }

        private static void BookshelfAdd(bsBook book)
        {
            // Matching on isbn13 keeps at most one entry per isbn13: re-adding a known book
            // replaces it and moves it to the end of the list.
            bsBook existing = _shelf.bsBook.FirstOrDefault(it => it.isbn13 == book.isbn13);
            if (existing != null)
                _shelf.bsBook.Remove(existing);
            
            // Stores a copy of the listed fields, so later changes to the caller's object do not
            // reach the shelf.
            _shelf.bsBook.Add(new bsBook { imageUrl = book.imageUrl,
                author = book.author,
                dateAdd = book.dateAdd,
                isbn10 = book.isbn10,
                isbn13 = book.isbn13,
                price = book.price,
                title = book.title
            });
            string inputString = JsonConvert.SerializeObject(_shelf);

            // write string to file
            string filepath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "bookshelf.json");
            System.IO.File.WriteAllText(filepath, inputString);

        }

        private static void BookshelfRemove(string isbn13)
        {
            var book = _shelf.bsBook.FirstOrDefault(it => it.isbn13 == isbn13);
            // An unknown isbn13 leaves both the list and the file untouched.
            if (book == null)
                return;
            _shelf.bsBook.Remove(book);
            string inputString = JsonConvert.SerializeObject(_shelf);

            // write string to file
            string filepath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "bookshelf.json");
            System.IO.File.WriteAllText(filepath, inputString);
        }
    }
}
