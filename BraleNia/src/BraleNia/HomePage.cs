/*
 * Shows the home search screen: a camera slot holding either the barcode scanner or a permission
 * note, an ISBN field, and buttons for each action. Camera detections are reported as Scanned,
 * with repeats of the same ISBN suppressed. The field's text is reported unchecked with Buy or
 * Sell and validated by the storyboard.
 */
using System.Linq;
using Widgets.Camera;
using Widgets.Core;
using Widgets.Ext;

namespace BraleNia
{
    internal class HomePage : Page, IHomePage
    {
        private readonly OverflowWidget _cameraSlot = new OverflowWidget { Height = 220 };
        private readonly CameraScannerWidget _scanner = new CameraScannerWidget();
        private readonly TextInputWidget _isbn = new TextInputWidget { Hint = "ISBN", Height = 44 };
        private string _lastIsbn;

        public HomePage(ImageRepository images, FontRepository fonts) : base(images)
        {
            _scanner.DetectionsValue.Changed += OnDetections;
            // Accepting the field's edit acts like the Buy/Rent button.
            _isbn.EditAccepted.Add(() => Choose(ChoiceKind.Buy, _isbn.Text));

            var search = new HorizontalGridWidget { Spacing = 12, Height = 44 };
            search.Widgets = (Button("Buy/Rent", () => Choose(ChoiceKind.Buy, _isbn.Text), BraleniaTheme.Primary),
                Button("Sell", () => Choose(ChoiceKind.Sell, _isbn.Text), BraleniaTheme.Primary));
            var more = new HorizontalGridWidget { Spacing = 12, Height = 44 };
            more.Widgets = (Button("FAQ", () => Choose(ChoiceKind.Faq)), Button("Contact", () => Choose(ChoiceKind.Contact)));

            var body = new VerticalStackWidget { Padding = 16, Spacing = 12 };
            body.Widgets = List(_cameraSlot, Text("Scan a barcode or type an ISBN", BraleniaTheme.Small, 20), _isbn, search, more);
            Build("BraleNia", body);
        }

        public bool CameraGranted
        {
            set
            {
                // Scanning is switched off when permission is refused, and the scanner is then
                // left out of the slot.
                _scanner.ScanMode = value ? CameraScannerWidgetMode.BarcodeAndText : CameraScannerWidgetMode.None;
                if (value)
                {
                    _cameraSlot.Widgets = List(_scanner);
                    return;
                }
                TextWidget note = Text("The camera needs your permission to scan barcodes.", BraleniaTheme.Body, 60);
                ButtonWidget settings = Button("Open settings", () => Choose(ChoiceKind.OpenSettings), BraleniaTheme.Primary);
                settings.Width = 200;
                settings.HorizontalAlignment = Alignment.Center;
                settings.VerticalAlignment = Alignment.Center;
                _cameraSlot.Widgets = (note, settings);
            }
        }

        public string IgnoredIsbn
        {
            set => _lastIsbn = value;
        }

        private void OnDetections()
        {
            // Only the first ISBN of a frame counts. A frame with none gives null, which also
            // clears the remembered ISBN.
            string isbn = _scanner.Detections?.GetIsbnList().FirstOrDefault();
            // Without IgnoredIsbn, frames A, A, none, A report A twice: at the first frame and at
            // the last. With IgnoredIsbn set to A, the same frames report A only at the last.
            if (isbn == _lastIsbn)
                return;
            _lastIsbn = isbn;
            if (isbn != null)
                Choose(ChoiceKind.Scanned, isbn);
        }
    }
}
