/*
 * Shows a fixed list of questions and answers in a scrolling stack, each answer placed below its
 * question.
 */
using System.Linq;
using Widgets.Core;
using Widgets.Ext;

namespace BraleNia
{
    internal class FaqPage : Page, IFaqPage
    {
        /// <summary>
        /// Entries appear on screen in this order.
        /// </summary>
        private static readonly (string Question, string Answer)[] Entries =
        {
            ("How do I find a book?", "Scan the barcode on its back cover with the camera, or type its ISBN-10 or ISBN-13 on the home page."),
            ("What do Buy/Rent and Sell show?", "Buy/Rent lists shops selling or renting the book, cheapest first. Sell lists buyers for your copy, best price first."),
            ("What is the bookshelf?", "A list of books you keep, with the best price seen and the date you added them. Tap a book to search it again."),
            ("Does BraleNia sell books itself?", "No. Tapping an offer opens the vendor's own page, where you buy, rent or sell."),
        };

        public FaqPage(ImageRepository images, FontRepository fonts) : base(images)
        {
            var list = new VerticalStackWidget { Padding = 16, Spacing = 6 };
            // Answer height grows by 20 for each 34 characters, using integer division. A
            // 100-character answer gives 20 * (1 + 2) + 10 = 70, while every question keeps a
            // fixed 30.
            list.Widgets = Entries
                .SelectMany(it => new AWidget[] { Text(it.Question, BraleniaTheme.Title, 30), Text(it.Answer, BraleniaTheme.Body, 20 * (1 + it.Answer.Length / 34) + 10) })
                .ToImmutableList();
            Build("FAQ", new ScrollWidget { Content = list });
        }
    }
}
