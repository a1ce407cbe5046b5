/*
 * Builds a screen with a 52-high header over a body and turns taps and closing into a PageChoice
 * that a caller awaits. A caller gets a pending task from NextChoiceAsync, and a later Choose
 * completes it once and clears it. A choice made while no caller waits is dropped. A subclass must
 * call Build in its constructor before Root or BookshelfBubbleText is used, because Build creates
 * the bubble that the setter shows or hides. Button and Text give fixed-height, top-aligned
 * widgets for subclass bodies.
 */
using System;
using System.Threading.Tasks;
using Widgets.Core;
using Widgets.Ext;

namespace BraleNia
{
    /// <summary>A page: a header (logo, title, bookshelf button with its bubble) above a body; taps and back become choices.</summary>
    internal abstract class Page : IChoicePage
    {
        protected static readonly Alignment Stretch = new Alignment(AlignmentType.Stretch);
        protected static readonly Alignment Top = new Alignment(AlignmentType.Top);

        private readonly TextWidget _bubbleText = new TextWidget { StyleId = BraleniaTheme.Bubble };
        private OverflowWidget _bubble;
        /// <summary>
        /// The pending choice. It is null while no caller waits, and then Choose does nothing.
        /// </summary>
        private TaskCompletionSource<PageChoice> _choice;

        protected Page(ImageRepository images)
        {
            Images = images;
        }

        public RootWidget Root { get; private set; }

        public string BookshelfBubbleText
        {
            get => _bubbleText.Text;
            set
            {
                _bubbleText.Text = value;
                // A null text hides the bubble. Any other text, the empty string included, shows
                // it.
                _bubble.Visible = value != null;
            }
        }

        protected ImageRepository Images { get; }

        public Task<PageChoice> NextChoiceAsync()
        {
            // Each call replaces the pending source, so an earlier task that was not yet completed
            // is never completed. RunContinuationsAsynchronously keeps the awaiting code from
            // running inside the click handler that calls Choose.
            _choice = new TaskCompletionSource<PageChoice>(TaskCreationOptions.RunContinuationsAsynchronously);
            return _choice.Task;
        }

        protected void Choose(ChoiceKind kind, string value = null, Offer offer = null)
        {
            // The field is cleared before the result is set, so a second tap before the next
            // NextChoiceAsync finds null and is ignored.
            TaskCompletionSource<PageChoice> choice = _choice;
            _choice = null;
            choice?.TrySetResult(new PageChoice(kind, value, offer));
        }

        /// <summary>Sets Root: the header with this title over the body, which takes the rest of the screen (widgets stretch by default).</summary>
        protected void Build(string title, AWidget body)
        {
            _bubble = new OverflowWidget
            {
                Size = (22, 18),
                Visible = false,
                HorizontalAlignment = new Alignment(AlignmentType.Right),
                VerticalAlignment = Top,
            };
            _bubble.Widgets = (new BorderWidget { StyleId = BraleniaTheme.Bubble }, _bubbleText);

            // The top alignment that Button sets is replaced by Stretch two lines below.
            ButtonWidget bookshelf = Button("Bookshelf", () => Choose(ChoiceKind.Bookshelf), BraleniaTheme.Header, 0);
            bookshelf.Margin = new Thickness(0, 10, 8, 10);
            bookshelf.VerticalAlignment = Stretch;
            var shelfBox = new OverflowWidget { Width = 104, HorizontalAlignment = new Alignment(AlignmentType.Right) };
            shelfBox.Widgets = (bookshelf, _bubble);

            var bar = new HorizontalGridWidget { Spacing = 8 };
            bar.Widgets = (
                new ImageWidget { Image = Images.Logo, ImageAlignment = ImageAlignment.InnerCenter, Width = 32, Margin = new Thickness(10, 10, 0, 10), HorizontalAlignment = new Alignment(AlignmentType.Left) },
                new TextWidget { Text = title, StyleId = BraleniaTheme.Header },
                shelfBox);

            var header = new OverflowWidget { Height = 52, VerticalAlignment = Top };
            header.Widgets = (new BorderWidget { StyleId = BraleniaTheme.Header }, bar);

            body.VerticalAlignment = Stretch;
            var content = new VerticalGridWidget();
            content.Widgets = (header, body);
            Root = new RootWidget { Content = content };
            // Closing the root completes the waiting choice with Back.
            Root.CloseCallback.Add(() => Choose(ChoiceKind.Back));
        }

        /// <summary>A button that keeps its height in grids (top-aligned).</summary>
        protected static ButtonWidget Button(string text, Action click, string styleId = null, float height = 44)
        {
            return new ButtonWidget { Text = text, ClickAction = click, StyleId = styleId, Height = height, VerticalAlignment = Top };
        }

        /// <summary>A text that keeps its height in grids (top-aligned).</summary>
        protected static TextWidget Text(string text, string styleId, float height)
        {
            return new TextWidget { Text = text, StyleId = styleId, Height = height, VerticalAlignment = Top };
        }

        /// <summary>
        /// Copies any number of widgets into a child list, beyond the four that a tuple converts.
        /// </summary>
        protected static ImmutableList<AWidget> List(params AWidget[] widgets)
        {
            return widgets.ToImmutableList();
        }
    }
}
