/*
 * A leaf widget whose drawing comes from OnVisual for a given width and height. InvalidateVisual
 * signals a redraw by changing VisualValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Widgets.Core
{
    public class CanvasWidget : AWidget
    {
        public BindableValue<object> VisualValue = new BindableValue<object>();

        /// <summary>
        /// Assigns a new object on each call, so the stored value always differs from the previous
        /// one.
        /// </summary>
        public void InvalidateVisual() => VisualValue.Value = new object();

        public Func<double, double, IEnumerable<AVisualUnit>> OnVisualFunc { get; set; }
        public override IEnumerable<AWidget> InnerWidgets => Array.Empty<AWidget>();
        public virtual IEnumerable<AVisualUnit> OnVisual(double width, double height) => OnVisualFunc?.Invoke(width, height) ?? Enumerable.Empty<AVisualUnit>();
        protected override bool PropogateTheme => false;

        public override string ToString() => $"CanvasWidget(): {base.ToString()}";
    }
}
