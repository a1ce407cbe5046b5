/*
 * Describes a browser widget purely as state, with no logic of its own. Each plain property reads
 * and writes the Value of a public BindableValue field, so callers can either set the property or
 * bind to the field directly. Navigation and printing actions are exposed as BindableCallback
 * fields, and the widget holds no child widgets.
 */
using System;
using System.Collections.Generic;
using Widgets.Core;

namespace Widgets.Browser
{
    public class BrowserWidget : AWidget
    {
        /// <summary>
        /// Returns an empty array, so the widget reports no children to anything that walks
        /// InnerWidgets.
        /// </summary>
        public override IEnumerable<AWidget> InnerWidgets => Array.Empty<AWidget>();
        /// <summary>
        /// Overridden to false, so this widget opts out of theme propagation.
        /// </summary>
        protected override bool PropogateTheme => false;

        //
        // Configuration
        //

        public readonly BindableValue<string> UrlValue = new BindableValue<string>(null);
        /// <summary>Where the browser should initially navigate to.</summary>
        public string Url
        {
            get
            {
                return UrlValue.Value;
            }
            set
            {
                UrlValue.Value = value;
            }
        }

        //
        // Status
        //

        /// <summary>Where the browser is currently pointed.</summary>
        public readonly BindableValue<string> CurrentUrlValue = new BindableValue<string>(null);
        /// <summary>
        /// Kept separate from Url, and like Url it starts as null until something assigns it.
        /// </summary>
        public string CurrentUrl
        {
            get
            {
                return CurrentUrlValue.Value;
            }
            set
            {
                CurrentUrlValue.Value = value;
            }
        }

        /// <summary>Function to check the requested url. Returning false cancels the request.</summary>
        public readonly BindableValue<Func<string,bool>> CanNavigateToValue = new BindableValue<Func<string,bool>>(null);
        /// <summary>
        /// Starts as null, so no check function is set unless one is assigned.
        /// </summary>
        public Func<string, bool> CanNavigateTo
        {
            get
            {
                return CanNavigateToValue.Value;
            }
            set
            {
                CanNavigateToValue.Value = value;
            }
        }

        //
        // Navigator
        //

        public readonly BindableValue<bool> CanGoBackValue = new BindableValue<bool>(false);
        /// <summary>
        /// Nothing in this class ties this flag to GoBackCallback, so the two are set and used
        /// independently.
        /// </summary>
        public bool CanGoBack
        {
            get
            {
                return CanGoBackValue.Value;
            }
            set
            {
                CanGoBackValue.Value = value;
            }
        }
        public readonly BindableCallback GoBackCallback = new BindableCallback();
        public readonly BindableCallback GoForwardCallback = new BindableCallback();
        public readonly BindableCallback ReloadCallback = new BindableCallback();

        //
        // Extra
        //

        public readonly BindableValue<int> ProgressValue = new BindableValue<int>(0);
        /// <summary>
        /// Starts at 0, and no range is enforced here, so any int is stored as given.
        /// </summary>
        public int Progress
        {
            get
            {
                return ProgressValue.Value;
            }
            set
            {
                ProgressValue.Value = value;
            }
        }
        public readonly BindableValue<bool> CanPrintValue = new BindableValue<bool>(false);
        public bool CanPrint
        {
            get
            {
                return CanPrintValue.Value;
            }
            set
            {
                CanPrintValue.Value = value;
            }
        }
        /// <summary>
        /// CanPrint does not gate this callback within this class.
        /// </summary>
        public readonly BindableCallback PrintCallback = new BindableCallback();
    }
}
