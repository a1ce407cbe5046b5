/*
 * Shows a vendor's page in a browser widget under the header and passes the URL and the navigation
 * test straight to that browser. Both can only be set.
 */
using System;
using Widgets.Browser;

namespace BraleNia
{
    internal class VendorPage : Page, IVendorPage
    {
        private readonly BrowserWidget _browser = new BrowserWidget();

        public VendorPage(ImageRepository images, FontRepository fonts) : base(images)
        {
            Build("Vendor", _browser);
        }

        public string Url
        {
            set => _browser.Url = value;
        }

        public Func<string, bool> CanNavigateTo
        {
            set => _browser.CanNavigateTo = value;
        }
    }
}
