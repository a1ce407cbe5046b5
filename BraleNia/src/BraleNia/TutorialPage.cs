/*
 * Walks through three fixed steps, each a title and a text, with a counter below them and a Next
 * button. Each tap of Next shows the following step. On the last step the tap completes the
 * waiting choice with Next instead of moving on.
 */
using Widgets.Core;
using Widgets.Ext;

namespace BraleNia
{
    internal class TutorialPage : Page, ITutorialPage
    {
        private static readonly (string Title, string Text)[] Steps =
        {
            ("Scan a book", "Point the camera at a book's barcode, or type its ISBN on the home page."),
            ("Compare offers", "See who sells or rents the book for the least, and who pays the most for yours."),
            ("Keep a bookshelf", "Add books to your bookshelf to find them and their best price again later."),
        };

        private readonly TextWidget _title = Text(null, BraleniaTheme.Title, 32);
        private readonly TextWidget _text = Text(null, BraleniaTheme.Body, 90);
        private readonly TextWidget _counter = Text(null, BraleniaTheme.Small, 24);
        private int _step;

        public TutorialPage(ImageRepository images, FontRepository fonts) : base(images)
        {
            var body = new VerticalStackWidget { Padding = 24, Spacing = 16 };
            body.Widgets = List(
                new ImageWidget { Image = images.Logo, ImageAlignment = ImageAlignment.InnerCenter, Height = 140 },
                _title,
                _text,
                _counter,
                Button("Next", OnNext, BraleniaTheme.Primary));
            ShowStep();
            Build("Welcome", body);
        }

        private void OnNext()
        {
            // Steps.Length - 1 is 2, the last index. At that step Next ends the tutorial, so _step
            // never goes past the array.
            if (_step == Steps.Length - 1)
            {
                Choose(ChoiceKind.Next);
                return;
            }
            _step++;
            ShowStep();
        }

        private void ShowStep()
        {
            _title.Text = Steps[_step].Title;
            _text.Text = Steps[_step].Text;
            // The counter is one-based: index 0 reads "Step 1 of 3".
            _counter.Text = $"Step {_step + 1} of {Steps.Length}";
        }
    }
}
