/*
 * Builds the app's style sheet: one default style per widget type, plus named styles that start
 * from a default and override a few properties. Pages pick a named style by passing one of the ids
 * below; a widget with no id gets its type's default. The same id can be registered for several
 * widget types, as Header is for text, buttons and borders.
 */
using Widgets.Core;
using Widgets.Ext;

namespace BraleNia
{
    /// <summary>The app's look; widgets pick a style by StyleId (null is the default style of their type).</summary>
    internal class BraleniaTheme : Theme
    {
        /// <summary>
        /// These are the style ids the pages pass when building widgets; an id only takes effect
        /// for the widget types registered with it below.
        /// </summary>
        public const string Title = "title";
        public const string Header = "header";
        public const string Body = "body";
        public const string Small = "small";
        public const string Bubble = "bubble";
        public const string Primary = "primary";
        public const string Link = "link";

        /// <summary>
        /// Accent is reused as button text, button outline, Primary fill and Header border fill, so
        /// changing it recolors all of them.
        /// </summary>
        public static readonly RgbaColor Accent = 0x2E6DB4FFu;
        public static readonly RgbaColor Text = 0x222222FFu;
        public static readonly RgbaColor Muted = 0x6B6B6BFFu;
        public static readonly RgbaColor White = 0xFFFFFFFFu;

        public BraleniaTheme(FontRepository fonts)
        {
            IFont font = fonts.DefaultFont;

            // The default text style is kept in a variable so the named text styles below can use
            // it as their base and list only what they change.
            Style<TextWidget> text = Add(new Style<TextWidget>
            {
                { w => w.FontValue, font },
                { w => w.TextColorValue, Text },
                { w => w.TextSizeValue, 15f },
            });
            Add(new Style<TextWidget>(Header, text)
            {
                { w => w.TextSizeValue, 20f },
                { w => w.TextColorValue, White },
                { w => w.HorizontalTextAlignmentValue, TextAlignment.Start },
            });
            Add(new Style<TextWidget>(Title, text)
            {
                { w => w.TextSizeValue, 19f },
                { w => w.HorizontalTextAlignmentValue, TextAlignment.Start },
                { w => w.MultilineValue, true },
            });
            Add(new Style<TextWidget>(Body, text)
            {
                { w => w.HorizontalTextAlignmentValue, TextAlignment.Start },
                { w => w.VerticalTextAlignmentValue, TextAlignment.Start },
                { w => w.MultilineValue, true },
            });
            // Small is the muted caption style, used for the bookshelf count line, book details
            // and the home page hint.
            Add(new Style<TextWidget>(Small, text)
            {
                { w => w.TextSizeValue, 13f },
                { w => w.TextColorValue, Muted },
                { w => w.HorizontalTextAlignmentValue, TextAlignment.Start },
            });
            Add(new Style<TextWidget>(Bubble, text)
            {
                { w => w.TextSizeValue, 11f },
                { w => w.TextColorValue, White },
            });

            // Buttons default to an outlined look: accent text and a thin accent border with
            // rounded corners. Primary, Link and Header all derive from this style.
            Style<ButtonWidget> button = Add(new Style<ButtonWidget>
            {
                { w => w.FontValue, font },
                { w => w.TextSizeValue, 15f },
                { w => w.TextColorValue, Accent },
                { w => w.BorderStrokeColorValue, Accent },
                { w => w.BorderStrokeThicknessValue, 1.0 },
                { w => w.BorderRadiusValue, 6.0 },
            });
            // Primary fills the button with the accent and switches its text to white.
            Add(new Style<ButtonWidget>(Primary, button)
            {
                { w => w.TextColorValue, White },
                { w => w.BorderFillColorValue, Accent },
            });
            // Link sets the border thickness to zero, so the button reads as plain text; the
            // bookshelf uses it for book titles.
            Add(new Style<ButtonWidget>(Link, button)
            {
                { w => w.BorderStrokeThicknessValue, 0.0 },
                { w => w.HorizontalTextAlignment = TextAlignment.Start },
            });
            Add(new Style<ButtonWidget>(Header, button)
            {
                { w => w.TextColorValue, White },
                { w => w.BorderStrokeColorValue, White },
                { w => w.TextSizeValue, 13f },
            });

            Add(new Style<TextInputWidget>
            {
                { w => w.FontValue, font },
                { w => w.TextColorValue, Text },
            });
            Add(new Style<TextMultilineInputWidget>
            {
                { w => w.FontValue, font },
                { w => w.TextColorValue, Text },
            });
            // Header borders take the accent as their fill.
            Add(new Style<BorderWidget>(Header)
            {
                { w => w.FillColorValue, Accent },
            });
            // Bubble pairs with the Bubble text style: small white text on a filled, rounded
            // badge.
            Add(new Style<BorderWidget>(Bubble)
            {
                { w => w.FillColorValue, (RgbaColor)0xD93A3AFFu },
                { w => w.RadiusValue, 9.0 },
            });
        }
    }
}
