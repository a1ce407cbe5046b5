/*
 * Shows one book and its offers and turns each tap into a choice for the caller: CopyIsbn,
 * ToggleShelf, or Offer with the offer's URL and the offer itself. SetBook fills the texts and the
 * offer list. Shelved only relabels the shelf button, so the caller sets it again after each
 * toggle. The two subclasses differ only in their header title.
 */
using System.Collections.Generic;
using System.Globalization;
using Widgets.Core;
using Widgets.Ext;

namespace BraleNia
{
    /// <summary>A book with its offers: tapping the ISBN copies it, the shelf button adds or removes the book, an offer opens its vendor.</summary>
    internal abstract class ResultPage : Page, IResultPage
    {
        private readonly TextWidget _title = Text(null, BraleniaTheme.Title, 52);
        private readonly TextWidget _author = Text(null, BraleniaTheme.Small, 22);
        private readonly ButtonWidget _isbn;
        private readonly ButtonWidget _shelf;
        private readonly TextWidget _offersLabel = Text(null, BraleniaTheme.Small, 24);
        private readonly ListWidget _offers = new ListWidget { ItemHeight = 48 };

        protected ResultPage(string title, ImageRepository images) : base(images)
        {
            _isbn = Button(null, () => Choose(ChoiceKind.CopyIsbn), BraleniaTheme.Link, 32);
            _shelf = Button("Add to bookshelf", () => Choose(ChoiceKind.ToggleShelf));
            _offers.DataTemplate = (item, ct) =>
            {
                var offer = (Offer)item;
                // Each row is a 44-high button that reads, for example, "Vendor: Kind 12.50" for a
                // price of 12.5. Its click passes the offer's URL as the choice value.
                return Button($"{offer.Vendor}: {offer.Kind} {FormatPrice(offer.Price)}", () => Choose(ChoiceKind.Offer, offer.Url, offer));
            };
            _offers.VerticalAlignment = Stretch;

            var body = new VerticalGridWidget { Padding = 12, Spacing = 6 };
            body.Widgets = List(_title, _author, _isbn, _shelf, _offersLabel, _offers);
            Build(title, body);
        }

        public bool Shelved
        {
            set => _shelf.Text = value ? "Remove from bookshelf" : "Add to bookshelf";
        }

        public void SetBook(bsBook book, IReadOnlyList<Offer> offers)
        {
            _title.Text = book.title;
            _author.Text = book.author;
            // The 13-digit ISBN is shown when present, and otherwise the 10-digit one. With
            // neither, the text is just "ISBN ".
            _isbn.Text = "ISBN " + (book.isbn13 ?? book.isbn10);
            // For an empty list the label stays and says that there are no offers.
            _offersLabel.Text = offers.Count == 0 ? "No offers for this book" : "Offers";
            _offers.ItemsSource = offers;
        }

        public static string FormatPrice(decimal price)
        {
            // Invariant culture with the 0.00 pattern always gives a dot and two decimals: 7 gives
            // 7.00 and 3.456 gives 3.46.
            return price.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }

    internal class BuyResultPage : ResultPage, IBuyResultPage
    {
        public BuyResultPage(ImageRepository images, FontRepository fonts) : base("Buy / Rent", images)
        {
        }
    }

    internal class SellResultPage : ResultPage, ISellResultPage
    {
        public SellResultPage(ImageRepository images, FontRepository fonts) : base("Sell", images)
        {
        }
    }
}
