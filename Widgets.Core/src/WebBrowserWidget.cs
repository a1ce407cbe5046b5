/*
 * A leaf widget holding its content as one string, with no children and no theme propagation.
 */
using System;
using System.Collections.Generic;

namespace Widgets.Core
{
    public class WebBrowserWidget : AWidget
    {
        public string Content
        {
            get => ContentValue.Value;
            set => ContentValue.Value = value;
        }

        public readonly BindableValue<string> ContentValue = new BindableValue<string>();

        public override IEnumerable<AWidget> InnerWidgets => Array.Empty<AWidget>();
        protected override bool PropogateTheme => false;

        /// <summary>
        /// The printed name is WebWidget, so logs show it under that label.
        /// </summary>
        public override string ToString() => $"WebWidget(): {base.ToString()}";
    }
}
