/*
 * Shows a short invitation, the support address set by the storyboard, and an "Email us" button
 * that reports Email.
 */
using Widgets.Core;
using Widgets.Ext;

namespace BraleNia
{
    internal class ContactPage : Page, IContactPage
    {
        /// <summary>
        /// This stays empty until SupportEmail is set.
        /// </summary>
        private readonly TextWidget _address = Text(null, BraleniaTheme.Title, 30);

        public ContactPage(ImageRepository images, FontRepository fonts) : base(images)
        {
            var body = new VerticalStackWidget { Padding = 16, Spacing = 12 };
            body.Widgets = (Text("Questions, ideas or a problem with the app? Write to us, we answer every message.", BraleniaTheme.Body, 70),
                _address,
                Button("Email us", () => Choose(ChoiceKind.Email), BraleniaTheme.Primary));
            Build("Contact", body);
        }

        public string SupportEmail
        {
            // The property is write-only; the page never reads the address back.
            set => _address.Text = value;
        }
    }
}
