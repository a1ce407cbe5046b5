/*
 * Collects a subject and a message for a support mail. Send only reports the choice; the
 * storyboard then reads both texts back through the getters.
 */
using Widgets.Core;
using Widgets.Ext;

namespace BraleNia
{
    internal class EmailPage : Page, IEmailPage
    {
        private readonly TextInputWidget _subject = new TextInputWidget { Hint = "Subject", Height = 44, VerticalAlignment = Top };
        /// <summary>
        /// Stretch lets the message box take the height the grid leaves after the subject field and
        /// the button.
        /// </summary>
        private readonly TextMultilineInputWidget _message = new TextMultilineInputWidget { Hint = "Message", VerticalAlignment = Stretch };

        public EmailPage(ImageRepository images, FontRepository fonts) : base(images)
        {
            var body = new VerticalGridWidget { Padding = 16, Spacing = 12 };
            body.Widgets = (_subject, _message, Button("Send", () => Choose(ChoiceKind.Send), BraleniaTheme.Primary));
            Build("Write to us", body);
        }

        public string Subject => _subject.Text;

        public string Message => _message.Text;
    }
}
