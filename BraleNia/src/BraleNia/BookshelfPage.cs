/*
 * Shows the shelved books as a list with a count line above it. Taps become page choices keyed by
 * each book's ISBN-13: the title reports Search and the Remove button reports Remove.
 */
using System.Collections.Generic;
using System.Globalization;
using Widgets.Core;
using Widgets.Ext;

namespace BraleNia
{
    /// <summary>The shelved books: tapping a title searches it again, Remove takes it off the shelf.</summary>
    internal class BookshelfPage : Page, IBookshelfPage
    {
        private readonly TextWidget _summary = Text(null, BraleniaTheme.Small, 24);
        private readonly ListWidget _books = new ListWidget { ItemHeight = 64 };

        public BookshelfPage(ImageRepository images, FontRepository fonts) : base(images)
        {
            // Each list item is cast to bsBook, so Books must hold only bsBook values.
            _books.DataTemplate = (item, ct) => Row((bsBook)item);
            _books.VerticalAlignment = Stretch;
            var body = new VerticalGridWidget { Padding = 12, Spacing = 6 };
            body.Widgets = (_summary, _books);
            Build("My bookshelf", body);
        }

        public IReadOnlyList<bsBook> Books
        {
            set
            {
                // A count of 0 gives the empty-shelf line, 1 gives "1 book" and 3 gives "3 books";
                // each new value of Books replaces both the line and the list source.
                _summary.Text = value.Count == 0 ? "Your bookshelf is empty" : value.Count == 1 ? "1 book" : $"{value.Count} books";
                _books.ItemsSource = value;
            }
        }

        private AWidget Row(bsBook book)
        {
            // A book without a price drops the price together with its comma, so the line reads
            // "author, added yyyy-MM-dd".
            string price = book.price.HasValue ? ResultPage.FormatPrice(book.price.Value) + ", " : "";
            // The invariant culture keeps the date in the same yyyy-MM-dd form whatever the
            // device's locale.
            TextWidget info = Text($"{book.author}, {price}added {book.dateAdd.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}", BraleniaTheme.Small, 24);
            var details = new VerticalGridWidget();
            details.Widgets = (Button(book.title, () => Choose(ChoiceKind.Search, book.isbn13), BraleniaTheme.Link, 32), info);

            ButtonWidget remove = Button("Remove", () => Choose(ChoiceKind.Remove, book.isbn13), null, 36);
            remove.Width = 84;
            remove.HorizontalAlignment = new Alignment(AlignmentType.Right);
            remove.VerticalAlignment = Alignment.Center;

            var row = new HorizontalGridWidget { Spacing = 8 };
            row.Widgets = (details, remove);
            return row;
        }
    }
}
